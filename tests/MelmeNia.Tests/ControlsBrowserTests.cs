using System.IO;
using System.Linq;
using System.Windows.Forms;
using MelmeNia.Controls;
using Xunit;

namespace MelmeNia.Tests
{
	public class ControlsBrowserTests
	{
		[Fact]
		public void ObjectBrowser_ListsFoldersFirst_AddsRenamesRemoves_StaysInBase()
		{
			string sBase = ControlsUi.NewFolder("melmenia-objects-");
			Directory.CreateDirectory(Path.Combine(sBase, "zFolder"));
			File.WriteAllText(Path.Combine(sBase, "chair.obj"), "v 0 0 0\n");
			File.WriteAllText(Path.Combine(sBase, "notes.txt"), "");
			string sSource = Path.Combine(ControlsUi.NewFolder("melmenia-src-"), "table.obj");
			File.WriteAllText(sSource, "v 1 1 1\n");

			ObjectBrowser oBrowser = new ObjectBrowser();
			using (Form oForm = ControlsUi.Host(oBrowser)) {
			oBrowser.p_sObjectFolder_Base = sBase;
			ListView lvObjects = ControlsUi.Field<ListView>(oBrowser, "m_lvObjects");
			Assert.Equal(new[] { "zFolder", "chair" }, lvObjects.Items.Cast<ListViewItem>().Select(li => li.Text));

			// Up from the base, or to a folder outside it, is refused; into a folder and back works.
			string sShown = oBrowser.p_sObjectFolder;
			oBrowser.GoToParentFolder();
			oBrowser.p_sObjectFolder = Path.GetTempPath();
			Assert.Equal(sShown, oBrowser.p_sObjectFolder);
			oBrowser.SelectObjectItem("zFolder");
			ControlsUi.Invoke(oBrowser, "_OnObjectListDblClick", lvObjects, System.EventArgs.Empty);
			Assert.Empty(lvObjects.Items);
			oBrowser.GoToParentFolder();
			Assert.Equal(2, lvObjects.Items.Count);

			Assert.True(oBrowser.AddObject(sSource, null, true));
			Assert.True(oBrowser.CreateFolder("aFolder"));
			Assert.Equal(new[] { "aFolder", "zFolder", "chair", "table" }, lvObjects.Items.Cast<ListViewItem>().Select(li => li.Text));

			oBrowser.p_delNewItem = (string t, string d, ref string n) => { n = "desk"; return DialogResult.OK; };
			oBrowser.SelectObjectItem("table");
			Assert.True(oBrowser.RenameSelectedItem());
			oBrowser.SelectObjectItem("aFolder");
			Assert.True(oBrowser.RenameSelectedItem());
			Assert.True(File.Exists(Path.Combine(sBase, "desk.obj")) && Directory.Exists(Path.Combine(sBase, "desk")));

			oBrowser.SelectObjectItem("chair");
			ControlsUi.Answering(DialogResult.Yes, () => Assert.True(oBrowser.RemoveSelectedItem()));
			oBrowser.SelectObjectItem("desk");
			ControlsUi.Answering(DialogResult.Yes, () => Assert.True(oBrowser.RemoveSelectedItem()));
			Assert.Equal(new[] { "zFolder", "desk" }, lvObjects.Items.Cast<ListViewItem>().Select(li => li.Text));
			Assert.False(File.Exists(Path.Combine(sBase, "chair.obj")) || Directory.Exists(Path.Combine(sBase, "desk")));
			}
		}
	}
}
