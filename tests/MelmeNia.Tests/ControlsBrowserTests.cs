using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MelmeNia.Controls;
using MelmeNia.Data;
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
			// notes.txt is never listed. Objects are shown without their extension.
			File.WriteAllText(Path.Combine(sBase, "notes.txt"), "");
			string sSource = Path.Combine(ControlsUi.NewFolder("melmenia-src-"), "table.obj");
			File.WriteAllText(sSource, "v 1 1 1\n");

			ObjectBrowser oBrowser = new ObjectBrowser();
			using (Form oForm = ControlsUi.Host(oBrowser)) {
			oBrowser.p_sObjectFolder_Base = sBase;
			ListView lvObjects = ControlsUi.Field<ListView>(oBrowser, "m_lvObjects");
			// Folders come before objects.
			Assert.Equal(new[] { "zFolder", "chair" }, lvObjects.Items.Cast<ListViewItem>().Select(li => li.Text));

			// Up from the base, or to a folder outside it, is refused; into a folder and back works.
			string sShown = oBrowser.p_sObjectFolder;
			// Going up from the base and setting a folder outside it are both ignored, so the
			// shown folder stays.
			oBrowser.GoToParentFolder();
			oBrowser.p_sObjectFolder = Path.GetTempPath();
			Assert.Equal(sShown, oBrowser.p_sObjectFolder);
			oBrowser.SelectObjectItem("zFolder");
			// Double-clicking a folder item enters it. zFolder is empty.
			ControlsUi.Invoke(oBrowser, "_OnObjectListDblClick", lvObjects, System.EventArgs.Empty);
			Assert.Empty(lvObjects.Items);
			oBrowser.GoToParentFolder();
			Assert.Equal(2, lvObjects.Items.Count);

			Assert.True(oBrowser.AddObject(sSource, null, true));
			Assert.True(oBrowser.CreateFolder("aFolder"));
			// Folders are sorted by name, then objects by name.
			Assert.Equal(new[] { "aFolder", "zFolder", "chair", "table" }, lvObjects.Items.Cast<ListViewItem>().Select(li => li.Text));

			// The delegate replaces the name prompt and answers "desk" every time. desk.obj and
			// the folder desk can coexist.
			oBrowser.p_delNewItem = (string t, string d, ref string n) => { n = "desk"; return DialogResult.OK; };
			oBrowser.SelectObjectItem("table");
			Assert.True(oBrowser.RenameSelectedItem());
			oBrowser.SelectObjectItem("aFolder");
			Assert.True(oBrowser.RenameSelectedItem());
			Assert.True(File.Exists(Path.Combine(sBase, "desk.obj")) && Directory.Exists(Path.Combine(sBase, "desk")));

			oBrowser.SelectObjectItem("chair");
			// Removal asks for confirmation, which is answered Yes here.
			ControlsUi.Answering(DialogResult.Yes, () => Assert.True(oBrowser.RemoveSelectedItem()));
			oBrowser.SelectObjectItem("desk");
			ControlsUi.Answering(DialogResult.Yes, () => Assert.True(oBrowser.RemoveSelectedItem()));
			Assert.Equal(new[] { "zFolder", "desk" }, lvObjects.Items.Cast<ListViewItem>().Select(li => li.Text));
			// Removal deletes the file or folder from disk, not only the list entry.
			Assert.False(File.Exists(Path.Combine(sBase, "chair.obj")) || Directory.Exists(Path.Combine(sBase, "desk")));
			}
		}
	
		[Fact]
		public void LibraryBrowser_ListsThumbnailsAndSizes_Filters_AddsRenamesRemoves_EditsAndWritesConfig()
		{
			string sBase = ControlsUi.NewFolder("melmenia-library-");
			Directory.CreateDirectory(Path.Combine(sBase, "zFolder"));
			string sSource = Path.Combine(ControlsUi.NewFolder("melmenia-src-"), "red.png");
			using (Bitmap bmp = new Bitmap(30, 20))
			{
				using (Graphics g = Graphics.FromImage(bmp)) g.Clear(Color.Red);
				bmp.Save(sSource, ImageFormat.Png);
				bmp.Save(Path.Combine(sBase, "wall.png"), ImageFormat.Png);
			}
			LibraryBrowser oBrowser = new LibraryBrowser();
			using (Form oForm = ControlsUi.Host(oBrowser))
			{
				// Details view is needed for the size column read below.
				oBrowser.p_eViewMode = LibraryBrowser.EViewMode.eDetails;
				oBrowser.p_sLibraryFolder_Base = sBase;
				ListView lvItems = ControlsUi.Field<ListView>(oBrowser, "livList");
				System.Func<string> Listed = () => string.Join(",", lvItems.Items.Cast<ListViewItem>().Select(li => li.Text));
				Assert.Equal("zFolder,wall", Listed());
				// The thumbnail is the image itself, and its size is shown in cm
				ListViewItem liWall = lvItems.Items[1];
				Bitmap bmpThumb = (Bitmap)lvItems.SmallImageList.Images[liWall.ImageIndex];
				Assert.Equal(Color.Red.ToArgb(), bmpThumb.GetPixel(bmpThumb.Width / 2, bmpThumb.Height / 2).ToArgb());
				CLibraryItem oWall = (CLibraryItem)liWall.Tag;
				// The size is shown in tenths of p_szSize, so a width of 500 shows as "50".
				Assert.Equal((oWall.p_szSize.Width / 10f).ToString(), liWall.SubItems[1].Text);

				// This filter hides every image while folders stay listed. A width bound one above
				// the tile's width also hides it. Zeros with both flags set list everything again.
				oBrowser.SetFilter(false, false, 0, 0);
				Assert.Equal("zFolder", Listed());
				oBrowser.SetFilter(true, true, oWall.p_szSize.Width + 1, 0);
				Assert.Equal("zFolder", Listed());
				oBrowser.SetFilter(true, true, 0, 0);

				Assert.True(oBrowser.AddImage(sSource, null, true, true));
				Assert.True(oBrowser.CreateFolder("aFolder"));
				Assert.Equal("aFolder,zFolder,red,wall", Listed());

				// Renames and properties go to the folder's library file
				oBrowser.p_delNewItem = (string t, string d, ref string n) => { n = n == "red" ? "brick" : "bFolder"; return DialogResult.OK; };
				oBrowser.p_delEditProperties = i => { i.p_szSize = new SizeF(500, 250); return DialogResult.OK; };
				// Items[2] is "red" here. Renaming re-sorts the list, so Items[0] is "aFolder" at
				// the next rename.
				lvItems.Items[2].Selected = true;
				Assert.True(oBrowser.RenameSelectedItem());
				lvItems.Items[0].Selected = true;
				Assert.True(oBrowser.RenameSelectedItem());
				Assert.Equal("bFolder,zFolder,brick,wall", Listed());
				// After the re-sort, Items[2] is "brick".
				lvItems.Items[2].Selected = true;
				oBrowser.EditProperties();
				Assert.Equal("50", lvItems.Items[2].SubItems[1].Text);
				// MelmeNia.lib in the shown folder records the renamed file and its edited size.
				string sConfig = File.ReadAllText(Path.Combine(sBase, "MelmeNia.lib"));
				Assert.Contains("brick.png", sConfig);
				Assert.Contains("500", sConfig);

				// "brick" is still selected from the property edit.
				ControlsUi.Answering(DialogResult.Yes, () => Assert.True(oBrowser.RemoveSelectedItem()));
				lvItems.Items[0].Selected = true;
				ControlsUi.Answering(DialogResult.Yes, () => Assert.True(oBrowser.RemoveSelectedItem()));
				Assert.Equal("zFolder,wall", Listed());
				Assert.False(File.Exists(Path.Combine(sBase, "brick.png")) || Directory.Exists(Path.Combine(sBase, "bFolder")));
			}
		}
	}
}
