/*
 * Stores one wall corner as a room-plan vertex, holding an edge id, a document position, the
 * length of its wall edge and an editable flag. The IRoomVertex members forward to the public
 * properties. The label is always empty and the highlight flag always false. GetObjectData packs
 * the fields into one fast-serialization buffer behind a version tag, and the protected
 * constructor reads them back in the same order. The two static converters map between this class
 * and the interface.
 */
using System;
using System.Runtime.Serialization;
using System.Drawing;

using MelmeNia.Components;
using MelmeNia.Core;
using MelmeNia.Resources;

namespace MelmeNia.Data
{
    [Serializable]
    public class CWallVertex : 
        IRoomVertex, ISerializable, IDeserializationCallback
    {
        /// <summary>
        /// Keeps the caller's id rather than making a new one, so a deserialized or cloned corner
        /// keeps the identity it had before.
        /// </summary>
        public CWallVertex(string i_sWallEdgeId, PointF i_ptDocPos, 
            float i_fDocWallEdgeLen, bool i_bEditable)
        {
            mh_sWallEdgeId = 
                CoreUtils.CloneString(i_sWallEdgeId);
            
            mh_ptDocPos = i_ptDocPos;
            mh_fDocWallEdgeLen = i_fDocWallEdgeLen;
            mh_bEditable = i_bEditable;
        }

        /// <summary>
        /// A wall corner with a new unique id.
        /// </summary>
        public CWallVertex(PointF i_ptDocPos, float i_fDocWallEdgeLen, bool i_bEditable)
            : this(Guid.NewGuid().ToString(), i_ptDocPos, i_fDocWallEdgeLen, i_bEditable)
        {
        }

        /// <summary>
        /// Reads the buffer stored under STR.CRoomVertex by GetObjectData; the fields must be read
        /// in exactly the order they were written.
        /// </summary>
        protected CWallVertex(
            SerializationInfo i_oSerializationInfo,
            StreamingContext i_oStreamingContext)
        {
            FastSerializationReader oReader =
                FastSerializationReader.GetReader(
                    i_oSerializationInfo, STR.CRoomVertex);

            int v_iSerializationVersion = oReader.ReadInt32();

            // A stream tagged 1 is read field by field; one tagged 2 or higher goes to the
            // exception branch below.
            if(v_iSerializationVersion == 1)
            {
                mh_sWallEdgeId = oReader.ReadString();
                
                mh_ptDocPos = oReader.ReadPointF();
                mh_fDocWallEdgeLen = oReader.ReadSingle();
                mh_bEditable = oReader.ReadBoolean();
            }
            else if(v_iSerializationVersion > 1)
            {
                // Stops reading a document written in a newer format this code cannot interpret.
                throw new CRoomDocumentNewerVersionException(
                    STR.RoomVertex);
            }
        }

        /// <summary>
        /// Converter delegates suit calls such as List.ConvertAll when turning a list of wall
        /// corners into room vertices or back.
        /// </summary>
        public static readonly Converter<CWallVertex, IRoomVertex> 
            def_oWallVertexToRoomVertex = Vertex;

        public static readonly Converter<IRoomVertex, CWallVertex> 
            def_oRoomVertexToWallVertex = WallVertex;

        [System.Security.Permissions.SecurityPermission(
            System.Security.Permissions.SecurityAction.LinkDemand, 
            Flags = System.Security.Permissions.SecurityPermissionFlag.
            SerializationFormatter)]
        public virtual void GetObjectData(
            SerializationInfo i_oSerializationInfo, 
            StreamingContext i_oStreamingContext)
        {
            FastSerializationWriter oWriter = 
                FastSerializationWriter.GetWriter();

            // The version tag must be written first, since the reading constructor reads it before
            // any field.
            oWriter.Write(1);

            oWriter.Write(mh_sWallEdgeId);
            
            oWriter.Write(mh_ptDocPos);
            oWriter.Write(mh_fDocWallEdgeLen);
            oWriter.Write(mh_bEditable);
            
            // All fields go into the serialization info as a single buffer entry under one key.
            oWriter.AddBufferToSerializationInfo(
                i_oSerializationInfo, STR.CRoomVertex);
        }
        
        public void OnDeserialization(Object i_oSender)
        {
        }

        /// <summary>
        /// Through the interface, the vertex id is the wall edge id.
        /// </summary>
        string IRoomVertex.p_sVertexId
        {
            get
            {
                return p_sWallEdgeId;
            }
        }
        
        PointF IRoomVertex.p_ptVertexDocPos
        {
            get
            {
                return p_ptDocPos;
            }
            set
            {
                p_ptDocPos = value;
            }
        }

        float IRoomVertex.p_fEdgeDocLen
        {
            get
            {
                return p_fDocWallEdgeLen;
            }
            set
            {
                p_fDocWallEdgeLen = value;
            }
        }
        
        string IRoomVertex.p_sEdgeLabel
        {
            // Empty for wall vertices.
            get
            {
                return string.Empty;
            }
            // Assigned labels are discarded, so reading the label always gives an empty string.
            set
            {
            }
        }

        bool IRoomVertex.p_bEditable
        {
            get
            {
                return mh_bEditable;
            }
        }

        bool IRoomVertex.p_bHighlighted
        {
            // False for wall vertices.
            get
            {
                return false;
            }
        }
        
        public string p_sWallEdgeId
        {
            get
            {
                return mh_sWallEdgeId;
            }
        }
        
        public PointF p_ptDocPos
        {
            get
            {
                return mh_ptDocPos;
            }
            set
            {
                mh_ptDocPos = value;
            }
        }
        
        public float p_fDocWallEdgeLen
        {
            get
            {
                return mh_fDocWallEdgeLen;
            }
            set
            {
                mh_fDocWallEdgeLen = value;
            }
        }
        
        IRoomVertex 
            IRoomVertex.Clone()
        {
            return CloneWallVertex();
        }
        
        /// <summary>
        /// The copy carries the same id, so it still matches the original by id; the Guid
        /// constructor would give it a new identity instead.
        /// </summary>
        public CWallVertex CloneWallVertex()
        {
            return new CWallVertex(
                CoreUtils.CloneString(mh_sWallEdgeId),
                mh_ptDocPos, mh_fDocWallEdgeLen, mh_bEditable);
        }
        
        private static IRoomVertex Vertex(CWallVertex i_oData)
        {
            return i_oData;
        }
        
        /// <summary>
        /// Because of the as operator, any IRoomVertex that is not a CWallVertex converts to null.
        /// </summary>
        private static CWallVertex WallVertex(IRoomVertex i_oData)
        {
            return i_oData as CWallVertex;
        }
        
        private string mh_sWallEdgeId;
        
        private PointF mh_ptDocPos;
        
        /// <summary>
        /// The length of the wall edge belonging to this corner, in document units like the
        /// position.
        /// </summary>
        private float mh_fDocWallEdgeLen;
        
        /// <summary>
        /// Set only through a constructor or deserialization and exposed read-only through
        /// IRoomVertex.p_bEditable.
        /// </summary>
        private bool mh_bEditable;
    }
}
