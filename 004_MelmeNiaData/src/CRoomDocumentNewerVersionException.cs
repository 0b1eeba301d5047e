using System;
using System.Runtime.Serialization;

namespace MelmeNia.Data
{
	/// <summary>
	/// Thrown while loading a room document whose data was written by a newer version of the program.
	/// </summary>
	[Serializable]
	public class CRoomDocumentNewerVersionException : Exception
	{
		public CRoomDocumentNewerVersionException( string i_sMessage ) : base( i_sMessage )
		{
		}

		protected CRoomDocumentNewerVersionException( SerializationInfo i_oSerializationInfo, StreamingContext i_oStreamingContext )
			: base( i_oSerializationInfo, i_oStreamingContext )
		{
		}
	}
}
