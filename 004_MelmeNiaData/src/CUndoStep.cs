using System.Collections.Generic;

namespace MelmeNia.Data
{
	/// <summary>
	/// One undoable edit of a layer: the mementos (SaveToMementoObj) of the shapes it changed, each
	/// holding its live shape in p_oMementoOriginObj. A memento marked p_bDeleted hides a shape that
	/// the edit added; a memento of a live shape brings back a deleted or changed one.
	/// </summary>
	public class CUndoStep
	{
		public CUndoStep( CDrawingLayer i_oLayer )
		{
			m_oLayer = i_oLayer;
		}

		public CDrawingLayer p_oLayer
		{
			get { return m_oLayer; }
		}

		public List<CDrawObjBase> p_liMementoObjects
		{
			get { return m_liMementoObjects; }
		}

		public bool p_bUndoStepNotEmpty
		{
			get { return m_liMementoObjects.Count > 0; }
		}

		public void AddMementoObject( CDrawObjBase i_oMementoObj )
		{
			m_liMementoObjects.Add( i_oMementoObj );
		}

		/// <summary>
		/// Restores every shape from its memento, last recorded first, so a shape recorded twice
		/// ends in its earliest state. Each memento is replaced by the state it undid, so Redo can
		/// bring that back.
		/// </summary>
		internal void Undo()
		{
			for( int nIndex = m_liMementoObjects.Count - 1; nIndex >= 0; nIndex-- )
				m_liMementoObjects[nIndex] = SwapMemento( m_liMementoObjects[nIndex] );

			if( m_oLayer != null )
				m_oLayer.UnSelectAll();
		}

		/// <summary>
		/// The reverse of Undo: first recorded first, so a shape recorded twice ends in its latest state.
		/// </summary>
		internal void Redo()
		{
			for( int nIndex = 0; nIndex < m_liMementoObjects.Count; nIndex++ )
				m_liMementoObjects[nIndex] = SwapMemento( m_liMementoObjects[nIndex] );

			if( m_oLayer != null )
				m_oLayer.UnSelectAll();
		}

		private static CDrawObjBase SwapMemento( CDrawObjBase i_oMementoObj )
		{
			CDrawObjBase oOriginObj = i_oMementoObj.p_oMementoOriginObj;
			CDrawObjBase oCurrentStateObj = oOriginObj.SaveToMementoObj( null );

			oOriginObj.RestoreFromMementoObj( i_oMementoObj );
			return oCurrentStateObj;
		}

		private CDrawingLayer m_oLayer;
		private List<CDrawObjBase> m_liMementoObjects = new List<CDrawObjBase>();
	}
}
