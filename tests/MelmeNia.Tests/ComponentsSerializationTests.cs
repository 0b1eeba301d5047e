/*
 * Round-trips a single FastSerializationWriter buffer through SerializationInfo and
 * FastSerializationReader. It covers typed writes, null strings, arrays and lists, a list of
 * ISerializable items, a dictionary keyed by an enum, and boxed values through WriteObject. Reads
 * must use the matching Read method in the same order as the writes. The last assertion proves no
 * bytes were left unread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using MelmeNia.Components;
using Xunit;

namespace MelmeNia.Tests
{
	public class ComponentsSerializationTests
	{
		// Serialises itself the way the data classes do: a buffer written by FastSerializationWriter.
		[Serializable]
		private class CItem : ISerializable
		{
			public string m_sName;
			public PointF[] m_arrPoints;
			public CItem(string i_sName, PointF[] i_arrPoints) { m_sName = i_sName; m_arrPoints = i_arrPoints; }
			protected CItem(SerializationInfo i_oInfo, StreamingContext i_oContext)
			{
				FastSerializationReader oReader = FastSerializationReader.GetReader(i_oInfo, "Buffer");
				m_sName = oReader.ReadString();
				m_arrPoints = oReader.ReadPointFArray();
			}
			public void GetObjectData(SerializationInfo i_oInfo, StreamingContext i_oContext)
			{
				FastSerializationWriter oWriter = FastSerializationWriter.GetWriter();
				oWriter.Write(m_sName);
				oWriter.Write(m_arrPoints);
				oWriter.AddBufferToSerializationInfo(i_oInfo, "Buffer");
			}
		}

		[Fact]
		public void FastSerialization_RoundTripsEveryWrittenType()
		{
			// A fixed DateTime makes the round-tripped value comparable with exact equality.
			DateTime dtWhen = new DateTime(2020, 5, 6, 7, 8, 9);
			// Ends with null, so WriteObject and ReadObject must also carry a null without a type.
			object[] arrObjects = { true, (byte)1, (ushort)2, 3u, 4ul, (sbyte)-5, (short)-6, -7, -8L, 'x', "text", 1.5f, 2.5, 3.5m,
				new byte[] { 1, 2 }, new[] { 'a', 'b' }, dtWhen, new PointF(1, 2), new SizeF(3, 4), new[] { new PointF(5, 6) }, Color.FromArgb(1, 2, 3, 4), null };

			FastSerializationWriter oWriter = FastSerializationWriter.GetWriter();
			oWriter.Write(42);
			oWriter.Write("name");
			// A null string has to come back as null, not as an empty string.
			oWriter.Write((string)null);
			oWriter.Write(new PointF(1.5f, -2));
			oWriter.Write(new SizeF(3, 4));
			oWriter.Write(Color.FromArgb(10, 20, 30, 40));
			oWriter.Write(new[] { new PointF(1, 2), new PointF(3, 4) });
			oWriter.Write((PointF[])null);
			// The second item has null name and points, so nulls must survive inside each item's
			// own buffer.
			oWriter.Write(new List<CItem> { new CItem("a", new[] { new PointF(7, 8) }), new CItem(null, null) });
			oWriter.Write((List<CItem>)null);
			oWriter.Write(new Dictionary<DayOfWeek, bool> { { DayOfWeek.Monday, true }, { DayOfWeek.Friday, false } });
			foreach (object oValue in arrObjects)
				oWriter.WriteObject(oValue);
			SerializationInfo oInfo = new SerializationInfo(typeof(CItem), new FormatterConverter());
			oWriter.AddBufferToSerializationInfo(oInfo, "key");

			FastSerializationReader oReader = FastSerializationReader.GetReader(oInfo, "key");
			Assert.Equal(42, oReader.ReadInt32());
			Assert.Equal("name", oReader.ReadString());
			Assert.Null(oReader.ReadString());
			Assert.Equal(new PointF(1.5f, -2), oReader.ReadPointF());
			Assert.Equal(new SizeF(3, 4), oReader.ReadSizeF());
			Assert.Equal(Color.FromArgb(10, 20, 30, 40).ToArgb(), oReader.ReadColor().ToArgb());
			Assert.Equal(new[] { new PointF(1, 2), new PointF(3, 4) }, oReader.ReadPointFArray());
			Assert.Null(oReader.ReadPointFArray());
			List<CItem> liItems = oReader.ReadList<CItem>();
			Assert.Equal(2, liItems.Count);
			Assert.Equal("a", liItems[0].m_sName);
			Assert.Equal(new[] { new PointF(7, 8) }, liItems[0].m_arrPoints);
			Assert.Null(liItems[1].m_sName);
			Assert.Null(liItems[1].m_arrPoints);
			Assert.Null(oReader.ReadList<CItem>());
			Dictionary<DayOfWeek, bool> diModes = oReader.ReadDictionary<DayOfWeek, bool>();
			Assert.Equal(2, diModes.Count);
			Assert.True(diModes[DayOfWeek.Monday]);
			Assert.False(diModes[DayOfWeek.Friday]);
			foreach (object oValue in arrObjects)
			{
				object oRead = oReader.ReadObject();
				// Color equality also compares name and known-colour state, not just the channels,
				// so colours are compared by ARGB value.
				if (oValue is Color)
					Assert.Equal(((Color)oValue).ToArgb(), ((Color)oRead).ToArgb());
				else
					Assert.Equal(oValue, oRead);
			}
			// The position equals the length only if every read consumed exactly the bytes its
			// write produced.
			Assert.Equal(oReader.BaseStream.Length, oReader.BaseStream.Position);
		}
	}
}
