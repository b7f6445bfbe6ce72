/*
 * Drives the program's custom Windows Forms controls through small subclasses that call their
 * protected input handlers, then checks the values and events each control reports. Key presses,
 * clicks and drags are raised in code rather than by a real mouse, so the tests see only what the
 * controls' own handlers decide. Some tests put the control on a shown form first so it has a
 * window handle; the wheel test needs that handle to find the control again.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Xunit;
using Zalnodor.Controls;
using Zalnodor.Win32;

namespace Zalnodor.Tests
{
    public class ControlsTests
    {
        class KeyBox : IxdavoSmartPlaylistTextBox
        {
            /// <summary>
            /// Press answers true when the key is left unhandled, which the tests read as the box
            /// accepting it.
            /// </summary>
            public bool Press(char c) { KeyPressEventArgs e = new KeyPressEventArgs(c); OnKeyPress(e); return !e.Handled; }
        }

        class Stars : IxdavoStarRatingButton
        {
            /// <summary>
            /// Sends a left single click at the given x and at y = 2, straight to the protected
            /// handler.
            /// </summary>
            public void ClickAt(int x) { OnMouseClick(new MouseEventArgs(MouseButtons.Left, 1, x, 2, 0)); }
        }

        class Button2 : IxdavoImageButton
        {
            public void ClickAt(int x, int y)
            {
                // Down and then up at the same point, the pair a real click produces; the toggle
                // is checked only after both.
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            }
        }

        class Tree : IxdavoLibraryTargetTreeView
        {
            public DragDropEffects DragOverNode(TreeNode node, IDataObject data)
            {
                // DragEventArgs carries screen coordinates, so a point 2 px inside the node's
                // top-left corner is converted from client to screen; the tree must be on a shown
                // form for the node bounds and PointToScreen to be real.
                Point pt = PointToScreen(new Point(node.Bounds.X + 2, node.Bounds.Y + 2));
                DragEventArgs e = new DragEventArgs(data, 0, pt.X, pt.Y, DragDropEffects.All, DragDropEffects.None);
                // Enter comes before Over, as in a real drag; the effect left on the arguments
                // after both is the answer for that node.
                OnDragEnter(e);
                OnDragOver(e);
                return e.Effect;
            }
        }

        [Fact]
        public void NumericBoxesAcceptOnlyDigitsInRange()
        {
            KeyBox box = new KeyBox();
            box.MaxValue = 200;
            Assert.True(box.Press('5'));
            // Backspace must pass even in a digits-only box, so that typed text can be corrected.
            Assert.True(box.Press('\b'));
            Assert.False(box.Press('a'));
            // The first two characters are full-width digits. ToInteger reads the text as 123, and
            // afterwards the text itself reads "123" in ASCII.
            box.Text = "１２3";
            Assert.Equal(123, box.ToInteger());
            Assert.Equal("123", box.Text);
            // 201 lies above MaxValue 200, and an empty text has no number; both give -1 instead
            // of throwing.
            box.Text = "201";
            Assert.Equal(-1, box.ToInteger());
            box.Text = "";
            Assert.Equal(-1, box.ToInteger());

            // Without OnlyNumber, letters pass, and the date conversion answers null for text that
            // is not a date.
            box.OnlyNumber = false;
            Assert.True(box.Press('a'));
            box.Text = "2012/03/04";
            Assert.NotNull(box.ToDateTimeFormatString());
            box.Text = "abc";
            Assert.Null(box.ToDateTimeFormatString());

            IxdavoDurationTextBox duration = new IxdavoDurationTextBox();
            // 95 seconds is 1 minute 35, shown as "1:35"; reading the property back gives 95
            // again.
            duration.IntegerNumber = 95;
            Assert.Equal("1:35", duration.Text);
            Assert.Equal(95, duration.IntegerNumber);
            // A minute part that is not a number makes the whole value 0.
            duration.Text = "x:10";
            Assert.Equal(0, duration.IntegerNumber);
        }

        [Fact]
        public void TreeAcceptsDropOnlyWhereTheRuleAllowsAndRegistersTargets()
        {
            using (Form form = new Form())
            {
                Tree tree = new Tree();
                tree.Size = new Size(300, 300);
                tree.IconImageList = new IxdavoImgaeList();
                form.Controls.Add(tree);
                form.Show();
                tree.SetupControl("Library", "All Songs");
                tree.AddTargetNode("Player", 7, null, "/media/p", null);
                tree.AddPlaylist(7, "List1", IxdavoLibraryTargetTreeViewNodeIconIndex.Playlist);
                // songs may be dropped on a target's playlist only
                tree.IsAllowedDropMethod = delegate(DragEventArgs e, TreeNode hit)
                {
                    IxdavoLibraryTargetTreeNode n = hit as IxdavoLibraryTargetTreeNode;
                    return n != null && e.Data.GetDataPresent(DragDropDataFormats.SongID) && n.Type == IxdavoLibraryTargetTreeViewNodeType.TargetPlaylist;
                };
                DataObject songs = new DataObject();
                songs.SetData(DragDropDataFormats.SongID, new string[] { "s1" });
                // The data names songs and source target 0, so the delegate's node-type check
                // alone decides each answer below.
                songs.SetData(DragDropDataFormats.TargetId, 0u);

                // The playlist of target 7 gets Copy. The target node itself and the first child
                // of target 0 get None, since the delegate allows only TargetPlaylist nodes.
                Assert.Equal(DragDropEffects.Copy, tree.DragOverNode(tree.GetPlaylistNode(7, "List1"), songs));
                Assert.Equal(DragDropEffects.None, tree.DragOverNode(tree.GetTargetNode(7), songs));
                Assert.Equal(DragDropEffects.None, tree.DragOverNode(tree.GetTargetNode(0).Nodes[0], songs));

                // an unregistered player becomes a registered target with its "All Songs"
                tree.AddUnregistTarget("New", "/media/q", 1234u, null);
                // The unregistered player is looked up by its folder path, the same key
                // TargetRegistration uses to make it target 9.
                Assert.True(tree.IsExistUnregistTarget("/media/q"));
                tree.TargetRegistration("/media/q", 1234u, 9, "New", null);
                Assert.False(tree.IsExistUnregistTarget("/media/q"));
                Assert.Equal(IxdavoLibraryTargetTreeViewNodeType.TargetAllSongs, ((IxdavoLibraryTargetTreeNode)tree.GetTargetNode(9).Nodes[0]).Type);
            }
        }

        [Fact]
        public void StarButtonChangesAndReportsStarsOnClicksOnly()
        {
            Stars stars = new Stars();
            stars.Size = new Size(120, 20);
            stars.DrawClearButton = true;
            int reported = 0;
            stars.OnSelectedChanged += delegate { reported++; };

            stars.ClickAt(20 * 3 + 5);          // the clear button takes the first 20 px
            Assert.Equal(3, stars.SelectedStars);
            // x = 5 falls inside the clear button and sets 0 stars.
            stars.ClickAt(5);
            Assert.Equal(0, stars.SelectedStars);
            stars.SelectedStars = 4;
            // The count is 2: each of the two clicks is reported, while assigning 4 from code
            // raises no OnSelectedChanged.
            Assert.Equal(2, reported);
        }

        [Fact]
        public void VolumeReportsVolumeAndMute()
        {
            IxdavoVolume volume = new IxdavoVolume();
            volume.MaxVolumeValue = 100;
            int reportedVolume = -1;
            bool? reportedMute = null;
            volume.OnVolumeChanged += delegate(object s, VolumeChangedEvent e) { reportedVolume = e.VolumeValue; };
            volume.MuteChanged += delegate(object s, VolumeMuteEventArgs e) { reportedMute = e.Mute; };

            // 150 is above MaxVolumeValue 100, and the event reports the clamped 100.
            volume.NowVolumeValue = 150;
            Assert.Equal(100, reportedVolume);
            volume.VolumeMute = true;
            Assert.True(reportedMute);

            // the wheel forwarded by the main window's message filter reaches the control
            using (Form form = new Form())
            {
                form.Controls.Add(volume);
                form.Show();
                // The form is shown so the handle exists and Control.FromHandle finds the control.
                // The delta sits in the high 16 bits of wParam: -120 << 16 is -7864320, and
                // (short)(wParam >> 16) gives back -120, one notch down, which takes the volume
                // from 100 to 95.
                Win32API.SendMessage(volume.Handle, Win32API.WM_MOUSEWHEEL, -120 << 16, 0);
                Assert.Equal(95, reportedVolume);
            }
        }

        [Fact]
        public void TwoStateButtonTogglesOnClickUnlessClicksAreBlocked()
        {
            Button2 button = new Button2();
            button.Size = new Size(20, 20);
            // Windows Forms throws on a transparent BackColor unless the control enables the
            // SupportsTransparentBackColor style, so this line also checks that style.
            button.BackColor = Color.Transparent;
            button.TwoState = true;
            button.AutoCheck = true;
            int changes = 0;
            button.CheckedChange += delegate { changes++; };

            button.ClickAt(10, 10);
            Assert.True(button.Checked);
            button.AllowClick = false;
            button.ClickAt(10, 10);
            Assert.True(button.Checked);
            button.Checked = false;              // the Play menu sets it from code
            // The count is 2: the first click and the assignment from code each raise
            // CheckedChange, while the blocked click raises nothing.
            Assert.Equal(2, changes);
        }

        [Fact]
        public void ArtistListKeepsAllAndNamesExclusive()
        {
            using (Form form = new Form())
            {
                IxdavoMultiSelectableListBox list = new IxdavoMultiSelectableListBox();
                form.Controls.Add(list);
                form.Show();
                // Initialize puts the "All" entry at index 0, so A and B land at indices 1 and 2.
                list.Initialize("All", 0, null);
                list.Items.Add(new IxdavoMultiSelectableListBoxItemData("A", 0));
                list.Items.Add(new IxdavoMultiSelectableListBoxItemData("B", 0));
                int notified = 0;
                list.ValidSelectedIndexChanged += delegate { notified++; };

                // After SelectAll, picking the two names must drop index 0, leaving exactly
                // indices 1 and 2.
                list.SelectAll();
                list.SetSelected(1, true);
                list.SetSelected(2, true);
                Assert.Equal(new int[] { 1, 2 }, new int[] { list.SelectedIndices[0], list.SelectedIndices[1] });
                // Picking "All" again clears the names, leaving index 0 alone.
                list.SetSelected(0, true);
                Assert.Equal(1, list.SelectedIndices.Count);
                Assert.True(list.SelectedIndices.Contains(0));

                int before = notified;
                // With notification off, a selection change raises no ValidSelectedIndexChanged;
                // before holds the count so far, so earlier events do not matter.
                list.AllowSelectedEventNotify = false;
                list.SetSelected(1, true);
                Assert.Equal(before, notified);
            }
        }

        [Fact]
        public void FileListFindsSongsKeepsSelectionAndAcceptsOnlyReorderInPlaylists()
        {
            using (Form form = new Form())
            {
                IxdavoDataGridView grid = new IxdavoDataGridView();
                grid.Size = new Size(300, 200);
                form.Controls.Add(grid);
                form.Show();
                grid.AddPlayStatusColumn();
                DataTable table = new DataTable();
                table.Columns.Add("SONG_ID", typeof(string));
                table.Columns.Add("LISTSONG_ID", typeof(int));
                table.Rows.Add("a", 1);
                table.Rows.Add("b", 2);
                table.Rows.Add("a", 3);
                grid.DataSource = table;
                grid.NowTargetID = 0;

                // Rows 0 and 2 both hold song "a". With the last argument true, list song id 3
                // picks row 2; with false, the first row holding "a", row 0, comes back.
                Assert.Equal(2, grid.GetRowIndexBySongId(0, "a", 3, true));
                Assert.Equal(0, grid.GetRowIndexBySongId(0, "a", 3, false));
                // The grid shows target 0, so a lookup for target 5 answers -1.
                Assert.Equal(-1, grid.GetRowIndexBySongId(5, "a", 3, true));
                // The song with list id 3 sits in the last row; the assertion expects -1 from
                // there.
                Assert.Equal(-1, grid.GetNextPlaybackSongRowIndex(0, "a", 3, 2));

                grid.ClearSelection();
                grid.Rows[1].Selected = true;
                int selectionEvents = 0;
                grid.SelectionChanged += delegate { selectionEvents++; };
                // The order matters: lock, replace the data source (rebinding rebuilds the rows),
                // restore with ResetSelectedRow, roll back the saved state and only then unlock.
                // The test expects no SelectionChanged in between and row "b" selected afterwards.
                grid.LockRowSelectionChangingState();
                grid.DataSource = table.Copy();
                grid.ResetSelectedRow();
                grid.RollbackRowSelectionChangingState();
                grid.UnlockRowSelectionChangingState();
                Assert.Equal(0, selectionEvents);
                // GetSelectedRowList gives the SONG_ID values of the selected rows.
                Assert.Equal(new string[] { "b" }, grid.GetSelectedRowList().ToArray());

                DataObject own = new DataObject();
                own.SetData(DragDropDataFormats.SongID, new string[] { "b" });
                own.SetData(DragDropDataFormats.TargetId, 0u);
                // The drag carries song "b" from target 0, the grid's own target, as a reorder
                // inside the grid would.
                DragEventArgs drop = new DragEventArgs(own, 0, 0, 0, DragDropEffects.All, DragDropEffects.None);
                grid.IsSelectedAllAtristAndAlbbum = true;
                // The master list refuses, a PC playlist accepts, and the same playlist shown
                // through a text search refuses again.
                grid.DisplayMode = DISPLAY_MODE.MASTER;
                Assert.False(grid.IsAcceptedDragDropForPlaylistNumberChange(drop));
                grid.DisplayMode = DISPLAY_MODE.PC_PLAYLIST;
                Assert.True(grid.IsAcceptedDragDropForPlaylistNumberChange(drop));
                grid.IsSerchText = true;
                Assert.False(grid.IsAcceptedDragDropForPlaylistNumberChange(drop));
            }
        }

        [Fact]
        public void OwnerDrawnControlsAcceptTransparentBackColorAndPaintWithoutImages()
        {
            Control[] controls = { new IxdavoPlayTimeBar(), new IxdavoSyncButton(), new IxdavoAnalysisProgressBar(), new IxdavoTrackNameLabel(),
                                   new IxdavoAlbumArtistLabel(), new IxdavoAnimationIconButton(), new IxdavoImagePanel() };
            // Each control must take a transparent BackColor without the ArgumentException Windows
            // Forms raises otherwise, then draw itself into a bitmap with no images assigned; the
            // test passes when nothing throws.
            foreach (Control control in controls)
            {
                control.BackColor = Color.Transparent;
                control.Size = new Size(120, 24);
                using (Bitmap bitmap = new Bitmap(120, 24))
                {
                    control.DrawToBitmap(bitmap, new Rectangle(0, 0, 120, 24));
                }
            }
        }
    }
}
