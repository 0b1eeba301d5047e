using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MelmeNia.Components;
using MelmeNia.Controls;
using MelmeNia.Data;
using MelmeNia.Forms;
using Xunit;

namespace MelmeNia.Tests
{
	public class ItemAndSettingsFormsTests
	{
		private readonly string m_sLibrary = ControlsUi.NewFolder("melmenia-formsa-");

		private class CSink : IProgressSink
		{
			/// <summary>
			/// nBegin starts at -1 so that a missing ProgressBegin shows.
			/// </summary>
			public int nBegin = -1, nSteps, nEnds;
			public void ProgressBegin(int i_nStepsCount) { nBegin = i_nStepsCount; }
			public void ProgressStep() { nSteps++; }
			public void ProgressEnd() { nEnds++; }
		}

		[Fact]
		public void AppSettings_OpensALibraryFolder_BacksUpEachLibraryIntoItsOwnFolder_AndOKStoresTheSettings()
		{
			using (new SavedSettingsFiles())
			{
				string[] arrLibraries = new[] { "tiles", "objects", "objects3d", "joints" }.Select(s => ControlsUi.NewFolder("melmenia-" + s + "-")).ToArray();
				for (int i = 0; i < 4; i++)
					File.WriteAllText(Path.Combine(arrLibraries[i], "file" + i + ".txt"), "x");
				string sTarget = ControlsUi.NewFolder("melmenia-backup-");
				CSink oSink = new CSink();
				AppSettingsForm frm = new AppSettingsForm(null, oSink);
				frm.Show();
				string[] arrBoxes = { "tbFolder_LibraryTiles", "tbFolder_LibraryObjects", "tbFolder_LibraryObjects3D", "tbFolder_LibraryJoints" };
				for (int i = 0; i < 4; i++)
					FormsUi.Field<TextBox>(frm, arrBoxes[i]).Text = arrLibraries[i];

				FormsUi.Field<TabControl>(frm, "tcMenu").SelectedTab = (TabPage)FormsUi.Field<Button>(frm, "bBackupFiles").Parent;

				// Open hands the folder to xdg-open: one on the PATH records its argument.
				string sBin = ControlsUi.NewFolder("melmenia-bin-"), sRecord = Path.Combine(sBin, "args");
				// The script writes a temporary file and renames it, so the poll below never reads
				// a half-written record.
				File.WriteAllText(Path.Combine(sBin, "xdg-open"), "#!/bin/sh\necho \"$1\" > " + sRecord + ".tmp && mv " + sRecord + ".tmp " + sRecord + "\n");
				System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(sBin, "xdg-open")).WaitForExit();
				string sPath = Environment.GetEnvironmentVariable("PATH");
				// PATH is process-wide, so it is restored in the finally right after the click.
				Environment.SetEnvironmentVariable("PATH", sBin + ":" + sPath);
				try { FormsUi.Click(frm, "bOpen_LibraryTiles"); }
				finally { Environment.SetEnvironmentVariable("PATH", sPath); }
				// This waits up to 200 x 50 ms = 10 s for the opener to run.
				for (int i = 0; i < 200 && !File.Exists(sRecord); i++) System.Threading.Thread.Sleep(50);
				Assert.Equal(arrLibraries[0], File.ReadAllText(sRecord).Trim());

				// The user picks the backup folder, then waits for the copy and its closing message.
				FormsUi.With<Form>(f => { FormsUi.Field<FolderBrowserDialog>(frm, "dlgFolderBrowser").SelectedPath = sTarget; f.DialogResult = DialogResult.OK; },
					() => FormsUi.Click(frm, "bBackupFiles"));
				// The OK answers the closing message box. The loop runs until progress has ended
				// and the form has re-enabled its OK button.
				ControlsUi.Answering(DialogResult.OK, () =>
				{
					while (oSink.nEnds == 0 || !FormsUi.Field<Button>(frm, "bOK").Enabled)
						Application.DoEvents();
				});
				string sBackup = Directory.GetDirectories(sTarget).Single();
				Assert.StartsWith("MelmeNia_", Path.GetFileName(sBackup));
				string[] arrCopies = Enumerable.Range(0, 4).Select(i => Directory.GetFiles(sBackup, "file" + i + ".txt", SearchOption.AllDirectories).Single()).ToArray();
				Assert.Equal("Objects", Path.GetFileName(Path.GetDirectoryName(arrCopies[1])));
				Assert.Equal("Objects3D", Path.GetFileName(Path.GetDirectoryName(arrCopies[2])));
				// Each of the four libraries goes into its own folder.
				Assert.Equal(4, arrCopies.Select(Path.GetDirectoryName).Distinct().Count());
				// There is one progress step per library: four announced and four taken.
				Assert.Equal(new[] { 4, 4 }, new[] { oSink.nBegin, oSink.nSteps });

				CheckBox cbUpdates = FormsUi.Field<CheckBox>(frm, "cbCheckForUpdates");
				bool bUpdates = !cbUpdates.Checked;
				cbUpdates.Checked = bUpdates;
				FormsUi.Click(frm, "bOK");
				Assert.Equal(DialogResult.OK, frm.DialogResult);
				// A fresh instance through the non-public constructor rereads the stored settings
				// instead of sharing the one in memory.
				CAppSettings oReread = (CAppSettings)System.Activator.CreateInstance(typeof(CAppSettings), true);
				Assert.Equal(bUpdates, oReread.p_bCheckForUpdates);
				// Stored folders end with a backslash.
				Assert.Equal(arrLibraries[2] + "\\", oReread.p_sFolder_LibraryObjects3D);
			}
		}

		[Fact]
		public void DrawObjProperties_RotatesEverySelectedTile_InOneUndoStep()
		{
			CRoomSettings oSettings = new CRoomSettings();
			oSettings.SetRoomSize(1400f, 1800f, 2200f);
			CRoomDocument oDoc = new CRoomDocument();
			oDoc.ApplyRoomSettings(oSettings);
			oDoc.p_oDrawingDoc.ResetState();
			CDrawingLayer oLayer = oDoc.GetTilesLayer(oDoc.p_oDrawingDoc.p_oSelectedDrawing);
			CDrawObjBase[] arrTiles = { oLayer.AddDrawObj_LibraryItem(FormsUi.Item(m_sLibrary, "red", Color.Red, 300, 200), new PointF(10300, 9900), 3f, Color.Gray),
				oLayer.AddDrawObj_LibraryItem(FormsUi.Item(m_sLibrary, "blue", Color.Blue, 300, 200), new PointF(10700, 9900), 3f, Color.Gray) };
			oLayer.Select(arrTiles.ToList());
			// Clearing the stack makes the rotation the only step, so the second Undo returning
			// false proves it took one step.
			oDoc.p_oDrawingDoc.p_oUndoManager.Clear();

			using (new SavedSettingsFiles())
			using (DrawObjPropertiesForm frm = new DrawObjPropertiesForm(oDoc.p_oDrawingDoc.p_oSelectedDrawing))
			{
				frm.Show();
				FormsUi.Field<RadioButton>(frm, "m_rdbObjAngle90").Checked = true;
				FormsUi.Click(frm, "m_btnOK");
				Assert.Equal(DialogResult.OK, frm.DialogResult);
			}
			Assert.All(arrTiles, o => Assert.Equal(90f, o.p_fRotAngle));
			Assert.True(oDoc.p_oDrawingDoc.p_oUndoManager.Undo());
			// After the undo the tiles are read from the layer again, since the undo may have
			// restored other instances.
			Assert.All(oLayer.p_liObjects.Where(o => !o.p_bDeleted && o.p_sTag == null), o => Assert.Equal(0f, o.p_fRotAngle));
			Assert.False(oDoc.p_oDrawingDoc.p_oUndoManager.Undo());
		}

		[Fact]
		public void JointColor_PreselectsTheCallersColour_PastSkippedRows_AndReturnsThePickedOne()
		{
			// The row without a name is skipped, so Brown, the fourth row, becomes list index 2.
			File.WriteAllText(Path.Combine(m_sLibrary, "Maker.xml"), "<JointConfig><JointItem><Name>White</Name><Color>255,255,255</Color></JointItem>" +
				"<JointItem><Color>1,1,1</Color></JointItem><JointItem><Name>Grey</Name><Color>128,128,128</Color></JointItem>" +
				"<JointItem><Name>Brown</Name><Color>120,60,20</Color></JointItem></JointConfig>");
			using (new SavedSettingsFiles())
			using (JointColorForm frm = new JointColorForm(m_sLibrary) { p_colColor = Color.FromArgb(128, 128, 128) })
			{
				frm.Show();
				ColorListBox lbColors = FormsUi.Field<ColorListBox>(frm, "m_lbColors");
				// The caller's colour is preselected even though its row comes after the skipped
				// one.
				Assert.Equal(Color.FromArgb(128, 128, 128).ToArgb(), lbColors.p_colSelectedColor.ToArgb());
				lbColors.SelectedIndex = 2;
				FormsUi.Click(frm, "m_btnOk");
				Assert.Equal(DialogResult.OK, frm.DialogResult);
				Assert.Equal(Color.FromArgb(120, 60, 20).ToArgb(), frm.p_colColor.ToArgb());
			}
		}

		[Fact]
		public void LibraryItem_TakesCopiedSettingsOutlineAndColour_OnOK()
		{
			CLibraryItem oItem = FormsUi.Item(m_sLibrary, "red", Color.Red, 300, 200);
			oItem.p_colTransparentColor = Color.Red;
			FormsUi.Item(m_sLibrary, "blue", Color.Blue, 600, 250);

			using (new SavedSettingsFiles())
			using (LibraryItemForm frm = new LibraryItemForm(oItem, m_sLibrary))
			{
				frm.Show();
				// Ticking the box makes the item's kept colour transparent in the preview at once.
				FormsUi.Field<CheckBox>(frm, "m_chTransparency").Checked = true;
				// The item's image is red and red is its kept colour, so the preview's first pixel
				// becomes fully transparent.
				Assert.Equal(0, ControlsUi.Field<Bitmap>(FormsUi.Field<OutlineView>(frm, "m_oOutline"), "m_bmpImageTransparent").GetPixel(0, 0).A);
				// Copy from: the browser offers the library; the user chooses the blue tile.
				FormsUi.With<LibraryItemBrowserForm>(b =>
				{
					ListView livList = FormsUi.Field<ListView>(FormsUi.Field<LibraryBrowser>(b, "Browser"), "livList");
					livList.Items.Cast<ListViewItem>().Single(li => li.Text == "blue").Selected = true;
					FormsUi.Click(b, "ChooseButton");
				}, () => FormsUi.Click(frm, "m_btnCopy"));
				FormsUi.Field<TabControl>(frm, "m_tabControl").SelectedIndex = 1;
				FormsUi.With<LibraryItemOutlineForm>(o => { FormsUi.Click(o, "m_btnDefaultOutline"); FormsUi.Click(o, "m_btnOK"); },
					() => FormsUi.Click(frm, "m_btnEdit"));

				// A transparent colour picked by the user shows at once in the preview.
				FormsUi.Field<CheckBox>(frm, "m_chTransparency").Checked = true;
				ControlsUi.Invoke(FormsUi.Field<ColorPickerEx>(frm, "m_colColor").p_cbxColorPicker, "SetUserColor", Color.Lime);
				Assert.Equal(Color.Lime, FormsUi.Field<OutlineView>(frm, "m_oOutline").p_colTransparentColor);

				FormsUi.Click(frm, "m_btnOK");
				Assert.Equal(DialogResult.OK, frm.DialogResult);
			}
			Assert.Equal(new SizeF(600, 250), oItem.p_szSize);
			Assert.Equal("blueMaker", oItem.p_sProducer);
			// The default outline is a rectangle of four vertices.
			Assert.Equal(4, oItem.p_arrVertices.Length);
			Assert.Equal(Color.Lime.ToArgb(), oItem.p_colTransparentColor.ToArgb());
		}

		[Fact]
		public void LibraryItemAdvancedObj_WritesRotationAndOrderIntoTheItem_OnAccept()
		{
			CLibraryItem oItem = FormsUi.Item(m_sLibrary, "red", Color.Red, 300, 200);
			using (new SavedSettingsFiles())
			using (LibraryItemAdvancedObjForm frm = new LibraryItemAdvancedObjForm(oItem))
			{
				frm.Show();
				FormsUi.Field<NumericUpDownEx>(frm, "m_nudRotationY").p_fValue = 45;
				FormsUi.Field<ComboBox>(frm, "m_cmbRotationOrder").SelectedIndex = 2;
				FormsUi.Field<RadioButton>(frm, "m_rbCW").Checked = true;
				FormsUi.Click(frm, "m_btnAccept");
				Assert.Equal(DialogResult.OK, frm.DialogResult);
				Assert.Equal(FormsUi.Field<ComboBox>(frm, "m_cmbRotationOrder").Items[2], oItem.p_sRotationOrder);
			}
			Assert.Equal(new[] { 0f, 45f, 0f }, new[] { oItem.p_fRotationX, oItem.p_fRotationY, oItem.p_fRotationZ });
			Assert.True(oItem.p_bOrderCW);
		}

		[Fact]
		public void LibraryItemClipboard_OpensUnderMono_AndKeepsOKOffUntilItHasAPicture()
		{
			using (new SavedSettingsFiles())
			using (LibraryItemClipboardForm frm = new LibraryItemClipboardForm())
			{
				frm.Show();
				ControlsUi.Invoke(frm, "OnActivated", System.EventArgs.Empty);
				FormsUi.Field<TextBox>(frm, "TextBoxFileName").Text = "pasted";
				// OK is enabled only when the clipboard gave a file, so this check holds with or
				// without a picture there.
				Assert.Equal(frm.GetClipbardFile() != string.Empty, FormsUi.Field<Button>(frm, "OKButton").Enabled);
			}
		}
	}
}
