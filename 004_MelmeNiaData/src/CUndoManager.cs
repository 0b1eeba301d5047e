using System.Collections.Generic;

namespace MelmeNia.Data
{
	/// <summary>
	/// The undo and redo history of a drawing document. Every edit pushes one step; a new step
	/// clears what could be redone.
	/// </summary>
	public class CUndoManager
	{
		public CUndoStep CreateUndoStep( CDrawingLayer i_oLayer )
		{
			return new CUndoStep( i_oLayer );
		}

		public void PushUndoStep( CUndoStep i_oUndoStep )
		{
			m_stUndoSteps.Push( i_oUndoStep );
			m_stRedoSteps.Clear();
		}

		public void Clear()
		{
			m_stUndoSteps.Clear();
			m_stRedoSteps.Clear();
		}

		/// <summary>
		/// Undoes the last step; false when there is none.
		/// </summary>
		public bool Undo()
		{
			if( m_stUndoSteps.Count == 0 )
				return false;

			CUndoStep oUndoStep = m_stUndoSteps.Pop();
			oUndoStep.Undo();
			m_stRedoSteps.Push( oUndoStep );
			return true;
		}

		/// <summary>
		/// Redoes the last undone step; false when there is none.
		/// </summary>
		public bool Redo()
		{
			if( m_stRedoSteps.Count == 0 )
				return false;

			CUndoStep oUndoStep = m_stRedoSteps.Pop();
			oUndoStep.Redo();
			m_stUndoSteps.Push( oUndoStep );
			return true;
		}

		private Stack<CUndoStep> m_stUndoSteps = new Stack<CUndoStep>();
		private Stack<CUndoStep> m_stRedoSteps = new Stack<CUndoStep>();
	}
}
