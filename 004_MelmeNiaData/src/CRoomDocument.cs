/*
 * Keeps a room as one drawing document, with one drawing per wall plus a floor drawing, together
 * with the room settings they were built from. It serializes both as a version number followed by
 * the two objects. When new settings arrive, ApplyNewRoomSettings either rebuilds the drawings, if
 * a vertex has no wall yet or the shape changed, or just recolors frames and relabels walls. Each
 * drawing it builds gets four named layers, each holding one tagged frame object. Helpers find
 * that frame by its tag and leave tagged objects out of tile counts. Init must run after
 * construction and after deserialization so the border delegates read the current settings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;
using MelmeNia.Components;
using MelmeNia.Core;
using MelmeNia.Resources;

	namespace MelmeNia.Data
	{
		[Serializable]
		public partial class CRoomDocument : IDeserializationCallback, ISerializable
		{
			#region Members

			/// <summary>
			/// Written first by GetObjectData and compared by the deserialization constructor; a
			/// stream carrying a lower number reads nothing, so both fields keep the fresh
			/// instances from their initializers.
			/// </summary>
			private const int C_ROOMDOC_SERIALIZATION_FORMAT = 1;

			/// <summary>
			/// Holds every wall drawing and the floor drawing; the selection, undo manager and tile
			/// operations used below all go through it.
			/// </summary>
			private CDrawingDoc m_oDrawingDoc = new CDrawingDoc();
			/// <summary>
			/// Replaced by reference at the end of ApplyNewRoomSettings, and read at each call by
			/// the border delegates set up in Init.
			/// </summary>
			private CRoomSettings m_oRoomSettings = new CRoomSettings();

			#endregion Members

			#region Constructors

			/// <summary>
			/// A new document starts with an empty drawing document, so walls and floor exist only
			/// after settings are applied.
			/// </summary>
			public CRoomDocument()
			{
				Init();
			}

			/// <summary>
			/// Field initializers run before this body, so on an older version both fields remain
			/// new empty objects. Init is not called here; OnDeserialization does it once the whole
			/// object graph is restored.
			/// </summary>
			protected CRoomDocument(SerializationInfo i_oSerializationInfo, StreamingContext i_oStreamingContext)
			{
				// Reads the single buffer that GetObjectData stored under the same name.
				FastSerializationReader oReader = FastSerializationReader.GetReader(i_oSerializationInfo,CROOMDOCUMENT_SERIALIZATION_NAME);
				int nVersion = oReader.ReadInt32();
				if (nVersion == C_ROOMDOC_SERIALIZATION_FORMAT)
				{
					// The read order must match the write order in GetObjectData; an object of
					// another type becomes null through the as cast.
					m_oDrawingDoc = oReader.ReadObject() as CDrawingDoc;
					m_oRoomSettings = oReader.ReadObject() as CRoomSettings;
				}
				else if (nVersion > C_ROOMDOC_SERIALIZATION_FORMAT)
				{
					// serialization stream contains an newer version of CROOMDOCUMENT
					throw new CRoomDocumentNewerVersionException(C_RESMNGR_PROJECT_FORMAT_TOONEW);
				}
			}

			#endregion Constructors

			#region ISerializable

			/// <summary>
			/// Writes the version, then the drawing document, then the settings, all into one
			/// buffer under the name the constructor reads.
			/// </summary>
			[SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]
			public virtual void GetObjectData(SerializationInfo i_oSerializationInfo, StreamingContext i_oStreamingContext)
			{
				FastSerializationWriter oWriter = FastSerializationWriter.GetWriter();
				oWriter.Write(C_ROOMDOC_SERIALIZATION_FORMAT);
				oWriter.WriteObject(m_oDrawingDoc);
				oWriter.WriteObject(m_oRoomSettings);
				oWriter.AddBufferToSerializationInfo(i_oSerializationInfo,CROOMDOCUMENT_SERIALIZATION_NAME);
			}

			#endregion ISerializable

			#region IDeserializationCallback Members

			/// <summary>
			/// Runs after the full graph is deserialized, so both the drawing document and the
			/// settings are populated before legacy planes are converted.
			/// </summary>
			public void OnDeserialization(object i_oSender)
			{
				m_oRoomSettings.ConvertLegacyPlanesToWalls(m_oDrawingDoc);
				// Rewires the border delegates, which the deserialization constructor leaves
				// unset.
				Init();
			}

			#endregion IDeserializationCallback Members

			#region Properties

			public CDrawingDoc p_oDrawingDoc
			{
				get { return m_oDrawingDoc; }
			}

			public CRoomSettings p_oRoomSettings
			{
				get { return m_oRoomSettings; }
			}

			#endregion Properties

			#region Methods

			/// <summary>
			/// Applies new settings for the Room Document.
			/// </summary>
			/// <param name="i_oRoomSettings">New settings.</param>
			public void ApplyRoomSettings(CRoomSettings i_oRoomSettings)
			{
				ApplyNewRoomSettings(i_oRoomSettings);
			}

			/// <summary>
			/// Checks if Room Document contains any tiles.
			/// </summary>
			public bool CheckIfRoomContainsTiles()
			{
				return CheckIfRoomContainsTilesLocal();
			}

			/// <summary>
			/// Checks if Room Document contains any walls.
			/// </summary>
			public bool CheckIfRoomContainsPlanes()
			{
				return CheckIfRoomContainsPlanesLocal();
			}

			/// <summary>
			/// Checks if Room Document's perimeter has changed.
			/// </summary>
			public bool CheckIfRoomShapeChanged(CRoomSettings i_oRoomSettingsRef)
			{
				return CheckIfRoomShapeChangedLocal(i_oRoomSettingsRef);
			}

			/// <summary>
			/// Returns null for the floor id, so the floor is never handed out as a wall; any other
			/// id returns whatever drawing carries it, or what GetDrawing yields when none does.
			/// </summary>
			public CDrawingSet GetWall(string i_sWallId)
			{
				if (i_sWallId == C_ROOMDOC_FLOOR_ID)
					return null;
				return m_oDrawingDoc.GetDrawing(i_sWallId);
			}

			public CDrawingSet GetFloor()
			{
				return m_oDrawingDoc.GetDrawing(C_ROOMDOC_FLOOR_ID);
			}

			/// <summary>
			/// True only when the drawing found under the plane's own id is this very instance, so
			/// the floor and planes that are not in the document both give false.
			/// </summary>
			public bool IsWall(CDrawingSet i_oPlane)
			{
				if (i_oPlane == null)
					return false;
				CDrawingSet oWall = GetWall(i_oPlane.p_sDrawingId);
				return (i_oPlane == oWall);
			}

			/// <summary>
			/// A plain reference comparison; passing null when the document has no floor yields
			/// true, since both sides are null.
			/// </summary>
			public bool IsFloor(CDrawingSet i_oPlane)
			{
				CDrawingSet oFloor = GetFloor();
				return (i_oPlane == oFloor);
			}

			/// <summary>
			/// Clips tiles and accessories to plane's frame.
			/// </summary>
			public void ClipObjectsToFrame(Graphics i_oGraphics)
			{
				// False is passed as the auto-expand flag of ClipSelectedObjects.
				ClipObjectsToFrameLocal(i_oGraphics,false);
			}

			/// <summary>
			/// Clips tiles and accessories along plane's frame.
			/// </summary>
			public void ClipObjectsAlongFrame(Graphics i_oGraphics)
			{
				// Same clipping as ClipObjectsToFrame, with auto-expand switched on.
				ClipObjectsToFrameLocal(i_oGraphics,true);
			}

			/// <summary>
			/// False asks MakeHole for a hole; MakeContourInTiles passes true for a contour.
			/// </summary>
			public void MakeHoleInTiles(Graphics i_oGraphics)
			{
				MakeHoleInTilesLocal(i_oGraphics,false);
			}

			public void MakeContourInTiles(Graphics i_oGraphics)
			{
				MakeHoleInTilesLocal(i_oGraphics,true);
			}

			public void TrimObjects(MathUtils.ETrimmingSide i_eSide, float i_fSize, bool i_bRemove)
			{
				TrimSelectedObjectsLocal(i_eSide, i_fSize, i_bRemove);
			}

			public Color GetJointColor(CDrawingSet i_oPlane)
			{
				return GetJointColorLocal(i_oPlane);
			}

			/// <summary>
			/// Tiles live in the clipping layer, which MakeNewDrawingSet selects by default, not in
			/// the layer carrying the tiles name.
			/// </summary>
			public CDrawingLayer GetTilesLayer(CDrawingSet i_oPlane)
			{
				return GetRoomDocLayerByType(i_oPlane, ERoomDocLayerType.eClippingLayer);
			}

			public CDrawingLayer GetObjectsLayer(CDrawingSet i_oPlane)
			{
				return GetRoomDocLayerByType(i_oPlane, ERoomDocLayerType.eObjectsLayer);
			}

			public bool IsTilesLayer(CDrawingLayer i_oLayer)
			{
				// Classifies purely by layer name, so the layer must not be null; the clipping
				// layer counts as the tiles layer.
				return (GetRoomDocLayerTypeByName(i_oLayer.p_sLayerName) == ERoomDocLayerType.eClippingLayer);
			}

			public bool IsObjectsLayer(CDrawingLayer i_oLayer)
			{
				return (GetRoomDocLayerTypeByName(i_oLayer.p_sLayerName) == ERoomDocLayerType.eObjectsLayer);
			}

			public CDrawObjBase GetFrameObject(CDrawingLayer i_oLayer)
			{
				return GetFrameObjectLocal(i_oLayer);
			}

			public float GetUsedArea(CDrawingLayer i_oLayer)
			{
				return GetUsedAreaLocal(i_oLayer);
			}

			public int GetObjectsCount(CDrawingLayer i_oLayer)
			{
				return GetObjectsCountLocal(i_oLayer);
			}

			public int GetClippedObjectsCount(CDrawingLayer i_oLayer)
			{
				return GetClippedObjectsCountLocal(i_oLayer);
			}

			public SizeF GetMinSelectedObjectsSize(CDrawingLayer i_oLayer)
			{
				return GetMinSelectedObjectsSizeLocal(i_oLayer);
			}

			/// <summary>
			/// A shift of +1 moves forward through the drawing list, skipping the floor.
			/// </summary>
			public void SelectNextWall()
			{
				SelectNextPlaneLocal(+1);
			}

			public void SelectPrevWall()
			{
				SelectNextPlaneLocal(-1);
			}

			public void SelectFloor()
			{
				SelectFloorLocal();
			}

			#endregion Methods

			#region 	Private

			/// <summary>
			/// The delegates look up m_oRoomSettings on every call, so replacing the settings later
			/// changes joint sizes and colors without rewiring.
			/// </summary>
			private void Init()
			{
				m_oDrawingDoc.p_delGetDefaultBorderSize = GetDefaultBorderSizeCustom;
				m_oDrawingDoc.p_delGetDefaultBorderColor = GetDefaultBorderColorCustom;
			}

			/// <summary>
			/// Applies new settings for the Room Document. Rebuilds the planes when a wall is missing or the room's shape has changed,
			/// otherwise only updates the frame colors and wall labels.
			/// </summary>
			private void ApplyNewRoomSettings(CRoomSettings i_oRoomSettings)
			{
				// True when any vertex of the new settings has no wall drawing yet, which forces a
				// rebuild just like a shape change.
				bool bFloorRemoved	= CheckIfFloorRemovedLocal(i_oRoomSettings);
				bool bShapeModified	= CheckIfRoomShapeChangedLocal(i_oRoomSettings);
				if (bFloorRemoved || bShapeModified)
				{
					// The selection and the floor are captured before the drawings are removed, so
					// they can be re-added and reselected afterwards.
					CDrawingSet oSelectedPlane	= m_oDrawingDoc.p_oSelectedDrawing;
					CDrawingSet oFloor			= GetFloor();

					// Detaches every drawing; existing walls are kept through their vertices and
					// the floor through oFloor, so their layers and tiles survive the rebuild.
					m_oDrawingDoc.RemoveAllDrawings();

					// Walls are re-added in the order of the new vertex list and the floor last;
					// that order is what SelectNextPlaneLocal cycles through.
					foreach (CFloorVertex oFloorVertex in i_oRoomSettings.p_liFloorVertices)
					{
						CDrawingSet oWall = oFloorVertex.p_oWall;
						if (oWall == null)
						{
							// MakeNewDrawingSet already adds the new drawing to the document, so
							// only existing walls need AddDrawing below.
							oWall = MakeNewPlane(oFloorVertex.p_sWallId,oFloorVertex.p_arrWallVertices,i_oRoomSettings.p_colWallColor);
							oWall.p_sDrawingLabel = oFloorVertex.p_sWallLabel;
							oFloorVertex.p_oWall = oWall;
						}
						else
						{
							UpdatePlaneGeometry(oWall,oFloorVertex.p_arrWallVertices,i_oRoomSettings.p_colWallColor);
							oWall.p_sDrawingLabel = oFloorVertex.p_sWallLabel;
							m_oDrawingDoc.AddDrawing(oWall);
						}
					}

					if (oFloor == null)
					{
						// A new floor is labelled from the resource string; an existing floor
						// keeps its label.
						oFloor = MakeNewFloor(i_oRoomSettings.p_arrFloorVertices,i_oRoomSettings.p_colFloorColor);
						oFloor.p_sDrawingLabel = ResourceManagerEx.GetString(C_ROOMDOCSETTINGS_FLOORLABEL);
					}
					else
					{
						UpdateFloorGeometry(oFloor,i_oRoomSettings.p_arrFloorVertices,i_oRoomSettings.p_colFloorColor);
						m_oDrawingDoc.AddDrawing(oFloor);
					}

					// Cleared after a rebuild so no earlier undo step is replayed against the
					// rebuilt drawings.
					m_oDrawingDoc.p_oUndoManager.Clear();

					// If the previous selection is not among the re-added drawings, the selection
					// is cleared instead.
					if (!m_oDrawingDoc.SelectDrawing(oSelectedPlane))
						m_oDrawingDoc.SelectDrawing(null);
				}
				else
				{
					// The undo step is made for the selected drawing's selected layer; with no
					// drawing selected, the settings are applied without an undo step.
					CUndoStep oUndoStep = (m_oDrawingDoc.p_oSelectedDrawing == null) ? null : m_oDrawingDoc.p_oUndoManager.CreateUndoStep(m_oDrawingDoc.p_oSelectedDrawing.p_oSelectedLayer);

					// This path keeps geometry and only recolors the tiles-layer frames, recording
					// each old frame in the undo step.
					CDrawingSet oFloor = GetFloor();
					if (oFloor != null)
					{
						UpdateColorInFramesLocal(oFloor, i_oRoomSettings.p_colFloorColor, oUndoStep);
					}

					// Every drawing other than the floor is treated as a wall here.
					foreach (CDrawingSet oWall in m_oDrawingDoc.p_liDrawings)
					{
						if (oWall != oFloor)
						{
							UpdateColorInFramesLocal(oWall, i_oRoomSettings.p_colWallColor, oUndoStep);
						}
					}

					// Labels are set directly and are not recorded in the undo step.
					foreach (CFloorVertex oFloorVertex in i_oRoomSettings.p_liFloorVertices)
					{
						CDrawingSet oWall = oFloorVertex.p_oWall;
						if (oWall != null)
							oWall.p_sDrawingLabel = oFloorVertex.p_sWallLabel;
					}

					// A step is pushed only when a frame actually changed color, so reapplying
					// identical colors leaves the history untouched.
					if (oUndoStep != null && oUndoStep.p_bUndoStepNotEmpty)
					{
						m_oDrawingDoc.p_oUndoManager.PushUndoStep(oUndoStep);
					}
				}

				// Stored last, so the checks above compare against the old settings; the passed
				// instance itself becomes the document's settings.
				m_oRoomSettings = i_oRoomSettings;
			}

			/// <summary>
			/// Checks if Room Document contains any selectable tiles.
			/// </summary>
			private bool CheckIfRoomContainsTilesLocal()
			{
				// Stops at the first tile found: an object in a clipping layer that is not
				// deleted, is selectable and has no tag, which leaves out the frames.
				foreach (CDrawingSet oPlane in m_oDrawingDoc.p_liDrawings)
				{
					CDrawingLayer oLayer = GetTilesLayer(oPlane);

					if (oLayer == null)
						continue;

					foreach (CDrawObjBase oObj in oLayer.p_liObjects)
					{
						if (oObj.p_bDeleted == false && oObj.p_bSelectable == true && oObj.p_sTag == null)
						{
							return true;
						}
					}
				}

				return false;
			}

			/// <summary>
			/// Checks if Room Document contains any walls.
			/// </summary>
			private bool CheckIfRoomContainsPlanesLocal()
			{
				// Counts the floor too, so a document holding only a floor still reports true.
				return (m_oDrawingDoc.p_liDrawings.Count > 0);
			}

			/// <summary>
			/// Checks if Room Document's perimeter has changed.
			/// </summary>
			private bool CheckIfRoomShapeChangedLocal(CRoomSettings i_oRoomSettings)
			{
				// Only geometry counts: vertex count, each floor vertex position, each wall's
				// vertex count and positions, then room height. Colors and labels never do, so
				// settings that differ only in height, say 250 against 260, still report a change.
				if (m_oRoomSettings.p_liFloorVertices.Count != i_oRoomSettings.p_liFloorVertices.Count)
					return true;

				for (int nIndex = 0; nIndex < m_oRoomSettings.p_liFloorVertices.Count; nIndex ++)
				{
					CFloorVertex oVertex1 = m_oRoomSettings.p_liFloorVertices[nIndex];
					CFloorVertex oVertex2 = i_oRoomSettings.p_liFloorVertices[nIndex];

					if (oVertex1.p_ptDocPos != oVertex2.p_ptDocPos)
						return true;

					if (oVertex1.p_liWallVertices.Count != oVertex2.p_liWallVertices.Count)
						return true;

					for (int nWallVertexIndex = 0; nWallVertexIndex < oVertex1.p_liWallVertices.Count; nWallVertexIndex++)
					{
						CWallVertex oWallVertex1 = oVertex1.p_liWallVertices[nWallVertexIndex];
						CWallVertex oWallVertex2 = oVertex2.p_liWallVertices[nWallVertexIndex];

						if (oWallVertex1.p_ptDocPos != oWallVertex2.p_ptDocPos)
							return true;
					}
				}

				if (m_oRoomSettings.p_fRoomDocumentHeight != i_oRoomSettings.p_fRoomDocumentHeight)
					return true;

				return false;
			}

			/// <summary>
			/// Checks only the new settings; any floor vertex without a wall returns true.
			/// </summary>
			private bool CheckIfFloorRemovedLocal(CRoomSettings i_oRoomSettings)
			{
				foreach (CFloorVertex oFloorVertex in i_oRoomSettings.p_liFloorVertices)
				{
					if (oFloorVertex.p_oWall == null)
						return true;
				}
				return false;
			}

			/// <summary>
			/// Any type outside the four cases maps to the default layer name.
			/// </summary>
			private string GetRoomDocLayerNameByType(ERoomDocLayerType i_eType)
			{
				switch (i_eType)
				{
					case ERoomDocLayerType.eTilesLayer: return C_ROOMDOC_LAYERNAME_TILES;
					case ERoomDocLayerType.eClippingLayer: return C_ROOMDOC_LAYERNAME_CLIPPING;
					case ERoomDocLayerType.eObjectsLayer: return C_ROOMDOC_LAYERNAME_OBJECTS;
					case ERoomDocLayerType.eDimensionsLayer: return C_ROOMDOC_LAYERNAME_DIMENSIONS;
				}
				return C_ROOMDOC_LAYERNAME_DEFAULT;
			}

			/// <summary>
			/// Names matching none of the four constants give eNotRoomDocLayer, so the Is...Layer
			/// checks return false for them.
			/// </summary>
			private ERoomDocLayerType GetRoomDocLayerTypeByName(string i_sLayerName)
			{
				if (i_sLayerName == C_ROOMDOC_LAYERNAME_TILES) return ERoomDocLayerType.eTilesLayer;
				if (i_sLayerName == C_ROOMDOC_LAYERNAME_CLIPPING) return ERoomDocLayerType.eClippingLayer;
				if (i_sLayerName == C_ROOMDOC_LAYERNAME_OBJECTS) return ERoomDocLayerType.eObjectsLayer;
				if (i_sLayerName == C_ROOMDOC_LAYERNAME_DIMENSIONS) return ERoomDocLayerType.eDimensionsLayer;
				else return ERoomDocLayerType.eNotRoomDocLayer;
			}

			/// <summary>
			/// Callers check the result for null, covering drawings that lack the named layer.
			/// </summary>
			private CDrawingLayer GetRoomDocLayerByType(CDrawingSet i_oDrawing, ERoomDocLayerType i_eType)
			{
				string sLayerName = GetRoomDocLayerNameByType(i_eType);
				return i_oDrawing.GetLayer(sLayerName);
			}

			private CDrawingSet MakeNewPlane(string i_sWallId, PointF[] i_arrVertices, Color i_clrWallColor)
			{
				return MakeNewDrawingSet(i_sWallId, i_arrVertices, i_clrWallColor);
			}

			private CDrawingSet MakeNewFloor(PointF[] i_arrVertices, Color i_clrFloorColor)
			{
				return MakeNewDrawingSet(C_ROOMDOC_FLOOR_ID,i_arrVertices,i_clrFloorColor);
			}

			/// <summary>
			/// Creates drawing. Adds layers and frame objects.
			/// </summary>
			private CDrawingSet MakeNewDrawingSet(string i_sDrawingSetId, PointF[] i_arrVertices, Color i_clrDrawingSetColor)
			{
				// The offset is the negated minimum corner, so shifting the vertices puts the
				// polygon's minimum at the origin: (100,50), (400,50), (400,250) become (0,0),
				// (300,0), (300,200).
				SizeF szDrawingSize = MathUtils.GetSize(i_arrVertices);
				PointF ptmOffset	= GetPolygonMinXY(i_arrVertices, true);
				MathUtils.MoveByOffset(ref i_arrVertices, ptmOffset);

				// This overload both creates the drawing and adds it to the document.
				CDrawingSet oDrawingSet = m_oDrawingDoc.AddDrawing(i_sDrawingSetId, szDrawingSize);

				// Adds the four layers in a fixed order; UpdateDrawingSetGeometry rebuilds frames
				// only in layers that already have one.
				CDrawingLayer oTilesLayer		= oDrawingSet.AddLayer(GetRoomDocLayerNameByType(ERoomDocLayerType.eTilesLayer));
				CDrawingLayer oClippingLayer	= oDrawingSet.AddLayer(GetRoomDocLayerNameByType(ERoomDocLayerType.eClippingLayer));
				CDrawingLayer oObjectsLayer		= oDrawingSet.AddLayer(GetRoomDocLayerNameByType(ERoomDocLayerType.eObjectsLayer));
				CDrawingLayer oDimensionsLayer	= oDrawingSet.AddLayer(GetRoomDocLayerNameByType(ERoomDocLayerType.eDimensionsLayer));

				// Every frame gets the frame tag and is made unselectable; tile counts and area
				// sums skip tagged objects, and GetFrameObjectLocal finds frames by this tag. Only
				// this tiles-layer frame shows the drawing's color, which UpdateColorInFramesLocal
				// later changes.
				CDrawObjBase oTilesFrame = oDrawingSet.AddDrawObj(oTilesLayer,EDrawObjType.eBase,new PointF(0,0),false,false,i_arrVertices,false,0,
																	string.Empty,0,Color.Transparent);
				{
					oTilesFrame.p_bSelectable					= false;
					oTilesFrame.p_colFillOutline				= i_clrDrawingSetColor;
					oTilesFrame.p_bFillOutlineVisible			= true;
					oTilesFrame.p_sTag							= C_ROOMDOC_FRAMEOBJ_TAG;
				}

				// The clipping and objects frames are invisible snap objects; their outline is the
				// polygon ClipObjectsToFrameLocal clips against.
				CDrawObjBase oClippingFrame = oDrawingSet.AddDrawObj(oClippingLayer,EDrawObjType.eSnap,new PointF(0,0),false,false,i_arrVertices,false,0,
																	string.Empty,0,Color.Transparent);
				{
					oClippingFrame.p_bSelectable				= false;
					oClippingFrame.p_bOutlineVisible			= false;
					oClippingFrame.p_bFillOutlineVisible		= false;
					oClippingFrame.p_sTag						= C_ROOMDOC_FRAMEOBJ_TAG;
				}

				CDrawObjBase oObjectsFrame = oDrawingSet.AddDrawObj(oObjectsLayer,EDrawObjType.eSnap,new PointF(0,0),false,false,i_arrVertices,false,0,
																	string.Empty,0,Color.Transparent);
				{
					oObjectsFrame.p_bSelectable					= false;
					oObjectsFrame.p_bOutlineVisible				= false;
					oObjectsFrame.p_bFillOutlineVisible			= false;
					oObjectsFrame.p_sTag						= C_ROOMDOC_FRAMEOBJ_TAG;
				}

				// The dimensions frame is drawn with a visible outline, unlike the two snap
				// frames, and gets draw modes for both view and fast view.
				CDrawObjBase oDimensionsFrame = oDrawingSet.AddDrawObj(oDimensionsLayer,EDrawObjType.eBase,new PointF(0,0),false,false,i_arrVertices,false,0,
																	string.Empty,3,Color.Black);
				{
					oDimensionsFrame.p_bSelectable				= false;
					oDimensionsFrame.p_bOutlineVisible			= true;
					oDimensionsFrame.p_nTransparencyLevel		= 128;
					oDimensionsFrame.p_sTag						= C_ROOMDOC_FRAMEOBJ_TAG;
					oDimensionsFrame.SetDrawMode(EDrawMode.eView, true);
					oDimensionsFrame.SetDrawMode(EDrawMode.eViewFast, true);
				}

				// The clipping layer, where tiles are kept, starts out as the selected layer.
				oDrawingSet.SelectLayer(oClippingLayer);

				return oDrawingSet;
			}

			/// <summary>
			/// Recolors only the tiles-layer frame; a drawing without that layer or frame is left
			/// as is.
			/// </summary>
			private void UpdateColorInFramesLocal(CDrawingSet i_oDrawingSet, Color i_oColor, CUndoStep i_oUndoStep)
			{
				CDrawingLayer oTilesLayer = GetRoomDocLayerByType(i_oDrawingSet, ERoomDocLayerType.eTilesLayer);
				if (oTilesLayer == null)
				{
					return;
				}
				CDrawObjBase oFrame = GetFrameObject(oTilesLayer);
				if (oFrame == null)
				{
					return;
				}

				//store the frame for undo and change its color if necessary
				if (oFrame.p_colFillOutline.ToArgb() != i_oColor.ToArgb())
				{
					// The memento is saved before the color changes, so undoing restores the
					// previous color.
					if (i_oUndoStep != null)
					{
						CDrawObjBase oPrevFrame = oFrame.SaveToMementoObj(null);
						i_oUndoStep.AddMementoObject(oPrevFrame);
					}
					oFrame.p_colFillOutline = i_oColor;
				}
			}

			/// <summary>
			/// Updates plane's geometry.
			/// </summary>
			private void UpdatePlaneGeometry(CDrawingSet i_oDrawingSet, PointF[] i_arrVertices, Color i_clrWallColor)
			{
				UpdateDrawingSetGeometry(i_oDrawingSet,i_arrVertices,i_clrWallColor);
			}

			/// <summary>
			/// Updates floor's geometry.
			/// </summary>
			private void UpdateFloorGeometry(CDrawingSet i_oDrawingSet, PointF[] i_arrVertices, Color i_clrFloorColor)
			{
				UpdateDrawingSetGeometry(i_oDrawingSet,i_arrVertices,i_clrFloorColor);
			}

			/// <summary>
			/// Updates drawing's geometry.
			/// </summary>
			private void UpdateDrawingSetGeometry(CDrawingSet i_oDrawingSet, PointF[] i_arrVertices, Color i_clrDrawingSetColor)
			{
				// Normalizes the vertices to the origin exactly as MakeNewDrawingSet does, so
				// rebuilt frames line up with newly built ones; these frame settings must be kept
				// in step with that method.
				SizeF szDrawingSize = MathUtils.GetSize(i_arrVertices);
				PointF ptmOffset	= GetPolygonMinXY(i_arrVertices, true);
				MathUtils.MoveByOffset(ref i_arrVertices, ptmOffset);

				i_oDrawingSet.SetDrawingSize(szDrawingSize);

				foreach (CDrawingLayer oLayer in i_oDrawingSet.p_liLayers)
				{
					// Only the frame objects are replaced; tiles and other objects in the layer
					// stay where they are.
					CDrawObjBase oPrevFrame = GetFrameObject(oLayer);
					if (oPrevFrame != null)
					{
						oLayer.RemoveDrawObj(oPrevFrame);
					}
					else
					{
						continue;
					}

					switch (GetRoomDocLayerTypeByName(oLayer.p_sLayerName))
					{
						case ERoomDocLayerType.eTilesLayer:
						{
							CDrawObjBase oFrame = i_oDrawingSet.AddDrawObj(oLayer,EDrawObjType.eBase,new PointF(0,0),false,false,i_arrVertices,false,0,
																			string.Empty,0,Color.Transparent);
							{
								oFrame.p_bSelectable				= false;
								oFrame.p_colFillOutline				= i_clrDrawingSetColor;
								oFrame.p_bFillOutlineVisible		= true;
								oFrame.p_sTag						= C_ROOMDOC_FRAMEOBJ_TAG;
							}
							break;
						}
						case ERoomDocLayerType.eClippingLayer:
						{
							CDrawObjBase oFrame = i_oDrawingSet.AddDrawObj(oLayer,EDrawObjType.eSnap,new PointF(0,0),false,false,i_arrVertices,false,0,
																			string.Empty,0,Color.Transparent);
							{
								oFrame.p_bSelectable				= false;
								oFrame.p_bOutlineVisible			= false;
								oFrame.p_bFillOutlineVisible		= false;
								oFrame.p_sTag						= C_ROOMDOC_FRAMEOBJ_TAG;
							}
							break;
						}
						case ERoomDocLayerType.eObjectsLayer:
						{
							CDrawObjBase oFrame = i_oDrawingSet.AddDrawObj(oLayer,EDrawObjType.eSnap,new PointF(0,0),false,false,i_arrVertices,false,0,
																			string.Empty,0,Color.Transparent);
							{
								oFrame.p_bSelectable				= false;
								oFrame.p_bOutlineVisible			= false;
								oFrame.p_bFillOutlineVisible		= false;
								oFrame.p_sTag						= C_ROOMDOC_FRAMEOBJ_TAG;
							}
							break;
						}
						case ERoomDocLayerType.eDimensionsLayer:
						{
							CDrawObjBase oFrame = i_oDrawingSet.AddDrawObj(oLayer,EDrawObjType.eBase,new PointF(0,0),false,false,i_arrVertices,false,0,
																			string.Empty,3,Color.Black);
							{
								oFrame.p_bSelectable				= false;
								oFrame.p_bOutlineVisible			= true;
								oFrame.p_nTransparencyLevel			= 128;
								oFrame.p_sTag						= C_ROOMDOC_FRAMEOBJ_TAG;
								oFrame.SetDrawMode(EDrawMode.eView, true);
								oFrame.SetDrawMode(EDrawMode.eViewFast, true);
							}
							break;
						}
					}
				}
			}

			/// <summary>
			/// Floor drawings get the floor joint size and any other drawing the wall joint size;
			/// with no drawing the fallback is 3.
			/// </summary>
			private float GetDefaultBorderSizeCustom(CDrawingSet i_oDrawing)
			{
				if (i_oDrawing == null)
					return 3f;
				CDrawingSet oFloor = GetFloor();
				if (i_oDrawing == oFloor)
				{
					return m_oRoomSettings.p_fFloorJointSize;
				}
				else
				{
					return m_oRoomSettings.p_fWallJointSize;
				}
			}

			/// <summary>
			/// Mirrors GetDefaultBorderSizeCustom for joint colors, falling back to the drawing
			/// document's default border color.
			/// </summary>
			private Color GetDefaultBorderColorCustom(CDrawingSet i_oDrawing)
			{
				if (i_oDrawing == null)
					return CDrawingDoc.def_colDefaultBorderColor;
				CDrawingSet oFloor = GetFloor();
				if (i_oDrawing == oFloor)
				{
					return m_oRoomSettings.p_colFloorJointColor;
				}
				else
				{
					return m_oRoomSettings.p_colWallJointColor;
				}
			}

			/// <summary>
			/// Works on the selected drawing's selected layer and returns silently when either that
			/// or its frame is missing; the frame's outline points are the clipping polygon.
			/// </summary>
			private void ClipObjectsToFrameLocal(Graphics i_oGraphics, bool i_bAutoExpand)
			{
				CDrawingSet oDrawingSet = m_oDrawingDoc.p_oSelectedDrawing;
				if (oDrawingSet == null)
					return;

				CDrawingLayer oLayer = oDrawingSet.p_oSelectedLayer;
				if (oLayer == null)
					return;

				CDrawObjBase oFrame = GetFrameObject(oLayer);
				if (oFrame == null)
					return;

				m_oDrawingDoc.ClipSelectedObjects(i_oGraphics,oFrame.p_pathOutline.PathPoints, i_bAutoExpand);
			}

			/// <summary>
			/// Requires exactly one selected object, which supplies the hole shape; the hole is cut
			/// into the clipping layer whichever layer is selected.
			/// </summary>
			private void MakeHoleInTilesLocal(Graphics i_oGraphics, bool i_bMakeContour)
			{
				CDrawingSet oDrawingSet = m_oDrawingDoc.p_oSelectedDrawing;
				if (oDrawingSet == null)
					return;

				CDrawingLayer oLayer = oDrawingSet.p_oSelectedLayer;
				if (oLayer == null)
					return;
				if (oLayer.p_liSelectedObjects.Count != 1)
					return;

				CDrawObjBase oObj = oLayer.p_liSelectedObjects[0];
				if (oObj == null)
					return;

				CDrawingLayer oTilesLayer = GetRoomDocLayerByType(oDrawingSet, ERoomDocLayerType.eClippingLayer);
				m_oDrawingDoc.MakeHole(i_oGraphics,oDrawingSet,oTilesLayer,oObj,i_bMakeContour);
			}

			/// <summary>
			/// The trim itself runs on the document's selection; these checks only make sure a
			/// drawing and a layer are selected.
			/// </summary>
			private void TrimSelectedObjectsLocal(MathUtils.ETrimmingSide i_eSide, float i_fSize, bool i_bRemove)
			{
				CDrawingSet oDrawingSet = m_oDrawingDoc.p_oSelectedDrawing;
				if (oDrawingSet == null)
					return;
				if (oDrawingSet.p_oSelectedLayer == null)
					return;

				m_oDrawingDoc.TrimSelectedObjects(i_eSide, i_fSize, i_bRemove);
			}

			/// <summary>
			/// Counts border colors of the tiles (image objects in the clipping layer that are not
			/// deleted, are selectable and untagged) and returns the most common one: five grey and
			/// three white give grey. With no tiles the result is white.
			/// </summary>
			private Color GetJointColorLocal(CDrawingSet i_oDrawingSet)
			{
				CDrawingLayer oTilesLayer = GetRoomDocLayerByType(i_oDrawingSet, ERoomDocLayerType.eClippingLayer);

				Dictionary<Color, int> histogram = new Dictionary<Color, int>(16);
				if (oTilesLayer != null)
				{
					foreach (CDrawObjBase oObj in oTilesLayer.p_liObjects)
					{
						CDrawObjImage oTile = oObj as CDrawObjImage;
						if (oTile != null && oTile.p_bDeleted == false && oTile.p_bSelectable == true && oTile.p_sTag == null)
						{
							if (!histogram.ContainsKey(oTile.p_colBorderColor))
							{
								histogram[oTile.p_colBorderColor] = 1;
							}
							else
							{
								int v = histogram[oTile.p_colBorderColor];
								histogram[oTile.p_colBorderColor] = v + 1;
							}
						}
					}
				}

				// Starting at Int32.MinValue lets the first counted color always win the first
				// comparison; on a tie the strict greater-than keeps whichever color the
				// dictionary enumerates first.
				int count = Int32.MinValue;
				Color bestColor = Color.White;
				foreach (KeyValuePair<Color, int> kvp in histogram)
				{
					if (kvp.Value > count)
					{
						bestColor = kvp.Key;
						count = kvp.Value;
					}
				}

				return bestColor;
			}

			/// <summary>
			/// Retrieves the leftmost topmost from given array of points.
			/// </summary>
			private PointF GetPolygonMinXY(PointF[] i_arrPoints, bool i_bInvert)
			{
				// With an empty array both minimums stay at Single.MaxValue.
				float fMinX = Single.MaxValue;
				float fMinY = Single.MaxValue;

				foreach (PointF ptPoint in i_arrPoints)
				{
					fMinX = Math.Min(ptPoint.X,fMinX);
					fMinY = Math.Min(ptPoint.Y,fMinY);
				}

				// The inverted result serves as the offset that moves the minimum corner to the
				// origin.
				if (i_bInvert)
					return new PointF(-fMinX,-fMinY);

				return new PointF(fMinX,fMinY);
			}

			/// <summary>
			/// Returns the first non-deleted object carrying the frame tag, or null when the layer
			/// has none.
			/// </summary>
			private CDrawObjBase GetFrameObjectLocal(CDrawingLayer i_oLayer)
			{
				CDrawObjBase oFrameObj = null;
				foreach (CDrawObjBase oObj in i_oLayer.p_liObjects)
				{
					if (oObj.p_bDeleted == true)
						continue;
					if (oObj.p_sTag == C_ROOMDOC_FRAMEOBJ_TAG)
					{
						oFrameObj = oObj;
						break;
					}
				}
				return oFrameObj;
			}

			/// <summary>
			/// Sums polygon areas of untagged, non-deleted library items; other object types are
			/// ignored and an empty layer gives 0.
			/// </summary>
			private float GetUsedAreaLocal(CDrawingLayer i_oLayer)
			{
				CDrawObjLibraryItem oObj = null;
				float fArea = 0;
				foreach (CDrawObjBase oObjBase in i_oLayer.p_liObjects)
				{
					oObj = oObjBase as CDrawObjLibraryItem;
					if (oObj == null)
						continue;
					if (oObj.p_bDeleted == false && oObj.p_sTag == null)
					{
						fArea += MathUtils.GetPolygonArea(oObj.p_arrImagePoints_Base, true);
					}
				}
				return fArea;
			}

			private int GetObjectsCountLocal(CDrawingLayer i_oLayer)
			{
				CDrawObjLibraryItem oObj = null;
				int nCount = 0;
				foreach (CDrawObjBase oObjBase in i_oLayer.p_liObjects)
				{
					oObj = oObjBase as CDrawObjLibraryItem;
					if (oObj == null)
						continue;
					if (oObj.p_bDeleted == false && oObj.p_sTag == null)
					{
						nCount ++;
					}
				}
				return nCount;
			}

			/// <summary>
			/// Counts library items whose size differs from their library item's own size, meaning
			/// pieces that have been cut.
			/// </summary>
			private int GetClippedObjectsCountLocal(CDrawingLayer i_oLayer)
			{
				CDrawObjLibraryItem oObj = null;
				int nCount = 0;
				foreach (CDrawObjBase oObjBase in i_oLayer.p_liObjects)
				{
					oObj = oObjBase as CDrawObjLibraryItem;
					if (oObj == null)
						continue;
					if (oObj.p_bDeleted == false && oObj.p_sTag == null)
					{
						if (MathUtils.AreSizesEqual(oObj.p_szSize, oObj.p_oLibraryItem.p_szSize) == false)
						{
							nCount ++;
						}
					}
				}
				return nCount;
			}

			/// <summary>
			/// An empty selection gives SizeF.Empty; a selection holding no untagged, non-deleted
			/// library items leaves both dimensions at Single.MaxValue.
			/// </summary>
			private SizeF GetMinSelectedObjectsSizeLocal(CDrawingLayer i_oLayer)
			{
				if (i_oLayer.p_liSelectedObjects.Count == 0)
					return SizeF.Empty;

				float fMinSizeX = Single.MaxValue;
				float fMinSizeY = Single.MaxValue;
				foreach (CDrawObjBase oObj in i_oLayer.p_liSelectedObjects)
				{
					CDrawObjLibraryItem oLibObj = oObj as CDrawObjLibraryItem;
					if (oLibObj != null)
					{
						if (oLibObj.p_bDeleted == false && oLibObj.p_sTag == null)
						{
							SizeF sz = MathUtils.GetSize(oLibObj.p_pathImageOutline.PathPoints);
							fMinSizeX = Math.Min(fMinSizeX, sz.Width);
							fMinSizeY = Math.Min(fMinSizeY, sz.Height);
						}
					}
				}
				return new SizeF(fMinSizeX, fMinSizeY);
			}

			/// <summary>
			/// Selects next plane.
			/// </summary>
			private void SelectNextPlaneLocal(int i_nShift)
			{
				// Nothing happens without drawings, without a selection or with a zero shift.
				if (m_oDrawingDoc.p_liDrawings.Count == 0 || m_oDrawingDoc.p_oSelectedDrawing == null || i_nShift == 0)
					return;
				// Stops the recursion below once the shift exceeds a full lap, so a document with
				// no walls cannot loop forever.
				if (Math.Abs(i_nShift) > m_oDrawingDoc.p_liDrawings.Count)
					return;
				int nSelectedDrawingIndex = m_oDrawingDoc.p_liDrawings.IndexOf(m_oDrawingDoc.p_oSelectedDrawing);
				if (nSelectedDrawingIndex == -1)
					return;
				// Adding the count keeps the index non-negative: with five drawings, index 0 and
				// shift -1 give (0 - 1 + 5) % 5 = 4.
				int nDesiredWallIndex = (nSelectedDrawingIndex + i_nShift + m_oDrawingDoc.p_liDrawings.Count) % m_oDrawingDoc.p_liDrawings.Count;
				CDrawingSet oDesiredWall = m_oDrawingDoc.p_liDrawings[nDesiredWallIndex];
				if (IsWall(oDesiredWall) == true)
				{
					m_oDrawingDoc.SelectDrawing(oDesiredWall);
				}
				else
				{
					// Landing on the floor widens the shift by one in the same direction: with the
					// floor at index 4 and index 3 selected, shift 1 hits the floor and shift 2
					// gives (3 + 2 + 5) % 5 = 0.
					if (i_nShift > 0)
						SelectNextPlaneLocal(i_nShift+1);
					else
						SelectNextPlaneLocal(i_nShift-1);
				}
			}

			/// <summary>
			/// Selects the floor.
			/// </summary>
			private void SelectFloorLocal()
			{
				// With no floor this passes null, the same call ApplyNewRoomSettings uses to clear
				// the selection.
				CDrawingSet oFloor = GetFloor();
				m_oDrawingDoc.SelectDrawing(oFloor);
			}

			#endregion 	Private
		}
	}
