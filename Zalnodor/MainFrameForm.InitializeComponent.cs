/*
 * Builds the main window's menus, toolbars, player panel, search bar, navigation lists and file
 * grid, loads their text and images from resources, and wires their events to the form's handlers.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Text;
using Zalnodor.Utility;
using Zalnodor.Controls;
using Zalnodor.Music.Types;
using Zalnodor.Music.Player;
using Zalnodor.Music.File;
using System.Collections.Generic;
using AMG.Lasso;
using System.Threading;

namespace Zalnodor
{
    /// <summary>
    /// ユーザーが行う操作全般を処理する、メインウィンドウフォームです。
    /// </summary>
    public partial class MainFrameForm : Form, IMessageFilter
    {
        /// <summary>
        /// Toolbar buttons reuse the main-menu click handlers, so either entry point runs the same
        /// action; layout stays suspended until every child is configured, then resumes once.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainFrameForm));
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            panel_Library = new Panel();
            libraryTargetTreeView = new IxdavoLibraryTargetTreeView();
            libraryTargetContextMenu = new ContextMenuStrip(components);
            libraryTargetContextMenu_Delete = new ToolStripMenuItem();
            toolStripSeparator27 = new ToolStripSeparator();
            libraryTargetContextMenu_Rename = new ToolStripMenuItem();
            toolStripSeparator28 = new ToolStripSeparator();
            libraryTargetContextMenu_NewPlaylist = new ToolStripMenuItem();
            libraryTargetContextMenu_NewDynamicPlaylist = new ToolStripMenuItem();
            toolStripSeparator29 = new ToolStripSeparator();
            libraryTargetContextMenu_WriteCDR = new ToolStripMenuItem();
            toolStripSeparator30 = new ToolStripSeparator();
            libraryTargetContextMenu_Property = new ToolStripMenuItem();
            imgaeList_LibraryTargetView = new IxdavoImgaeList(components);
            imgaeListCategory = new IxdavoImgaeList(components);
            targetViewContextMenu = new ContextMenuStrip(components);
            targetContext_Delete = new ToolStripMenuItem();
            toolStripSeparator14 = new ToolStripSeparator();
            targetContext_ChangePalylistName = new ToolStripMenuItem();
            toolStripSeparator15 = new ToolStripSeparator();
            targetContext_NewPalylist = new ToolStripMenuItem();
            targetContext_NewAutoPalylist = new ToolStripMenuItem();
            toolStripSeparator19 = new ToolStripSeparator();
            targetContext_Property = new ToolStripMenuItem();
            imgaeListTargetView = new IxdavoImgaeList(components);
            contextMenuTargetSelector = new ContextMenuStrip(components);
            targetSelectorContextMenu_DeviceInfo = new ToolStripMenuItem();
            targetSelectorContextMenu_SetupTargetCondition = new ToolStripMenuItem();
            targetSelectorContextMenu_CDWritting = new ToolStripMenuItem();
            toolStripSeparator21 = new ToolStripSeparator();
            targetSelectorContextMenu_Delete = new ToolStripMenuItem();
            toolStripSeparator22 = new ToolStripSeparator();
            targetSelectorContextMenu_CreateCdrFolder = new ToolStripMenuItem();
            fileListContext = new ContextMenuStrip(components);
            fileListContext_Property = new ToolStripMenuItem();
            fileListContext_Favarite = new ToolStripMenuItem();
            fileListContext_Favarite_None = new ToolStripMenuItem();
            fileListContext_Favarite_1 = new IxdavoToolStripFavariteMenuItem();
            fileListContext_Favarite_2 = new IxdavoToolStripFavariteMenuItem();
            fileListContext_Favarite_3 = new IxdavoToolStripFavariteMenuItem();
            fileListContext_Favarite_4 = new IxdavoToolStripFavariteMenuItem();
            fileListContext_Favarite_5 = new IxdavoToolStripFavariteMenuItem();
            toolStripSeparator12 = new ToolStripSeparator();
            fileListContext_Delete = new ToolStripMenuItem();
            toolStripSeparator13 = new ToolStripSeparator();
            fileListContext_AddPlaylistToTarget = new ToolStripMenuItem();
            toolStripSeparator16 = new ToolStripSeparator();
            fileListContext_AnalyzeRequest = new ToolStripMenuItem();
            toolStripMenuItem1 = new ToolStripSeparator();
            webSearchAmazonToolStripMenuItem = new ToolStripMenuItem();
            webSearchWikipediaToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator18 = new ToolStripSeparator();
            fileListContext_LookupSong = new ToolStripMenuItem();
            contextMenuDisplayItem = new ContextMenuStrip(components);
            contextMenuDisplayItem_Album = new ToolStripMenuItem();
            contextMenuDisplayItem_Artist = new ToolStripMenuItem();
            contextMenuDisplayItem_Genre = new ToolStripMenuItem();
            contextMenuDisplayItem_TrackNo = new ToolStripMenuItem();
            contextMenuDisplayItem_Publisher = new ToolStripMenuItem();
            contextMenuDisplayItem_Year = new ToolStripMenuItem();
            contextMenuDisplayItem_Size = new ToolStripMenuItem();
            contextMenuDisplayItem_Comment = new ToolStripMenuItem();
            contextMenuDisplayItem_Duration = new ToolStripMenuItem();
            contextMenuDisplayItem_EncFormat = new ToolStripMenuItem();
            contextMenuDisplayItem_SamplingRate = new ToolStripMenuItem();
            contextMenuDisplayItem_BitRate = new ToolStripMenuItem();
            contextMenuDisplayItem_Favarite = new ToolStripMenuItem();
            contextMenuDisplayItem_AnalysisState = new ToolStripMenuItem();
            contextMenuDisplayItem_Writter = new ToolStripMenuItem();
            contextMenuDisplayItem_Composer = new ToolStripMenuItem();
            contextMenuDisplayItem_FileName = new ToolStripMenuItem();
            contextMenuDisplayItem_FilePath = new ToolStripMenuItem();
            contextMenuDisplayItem_ResistDate = new ToolStripMenuItem();
            contextMenuDisplayItem_FileCreatedDate = new ToolStripMenuItem();
            contextMenuDisplayItem_LastSyncDate = new ToolStripMenuItem();
            contextMenuDisplayItem_AlbumArtStatus = new ToolStripMenuItem();
            contextMenuDisplayItem_TrackLookupStatus = new ToolStripMenuItem();
            libraryViewContextMenu = new ContextMenuStrip(components);
            libraryContext_DeletePlaylist = new ToolStripMenuItem();
            toolStripSeparator10 = new ToolStripSeparator();
            libraryContext_ChangePlaylistName = new ToolStripMenuItem();
            toolStripSeparator11 = new ToolStripSeparator();
            libraryContext_AddNewPlaylist = new ToolStripMenuItem();
            contextMenu_ClimaxTime = new ContextMenuStrip(components);
            contextMenu_ClimaxTime_Undo = new ToolStripMenuItem();
            mainMenu = new MenuStrip();
            mainMenu_FileMenu = new ToolStripMenuItem();
            mainMenu_FileMenu_FileImport = new ToolStripMenuItem();
            mainMenu_FileMenu_FolderImport = new ToolStripMenuItem();
            toolStripSeparator20 = new ToolStripSeparator();
            mainMenu_FileMenu_CleanupDatabase = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            mainMenu_FileMenu_NewPlaylist = new ToolStripMenuItem();
            mainMenu_FileMenu_AutoPlaylist = new ToolStripMenuItem();
            toolStripSeparator2 = new ToolStripSeparator();
            mainMenu_FileMenu_ExportPlaylist = new ToolStripMenuItem();
            toolStripSeparator3 = new ToolStripSeparator();
            mainMenu_FileMenu_AddCdrFolder = new ToolStripMenuItem();
            toolStripSeparator17 = new ToolStripSeparator();
            mainMenu_FileMenu_Exit = new ToolStripMenuItem();
            mainMenu_EditMenu = new ToolStripMenuItem();
            mainMenu_EditMenu_Copy = new ToolStripMenuItem();
            mainMenu_EditMenu_Paste = new ToolStripMenuItem();
            toolStripSeparator4 = new ToolStripSeparator();
            mainMenu_EditMenu_Property = new ToolStripMenuItem();
            toolStripSeparator5 = new ToolStripSeparator();
            mainMenu_EditMenu_Delete = new ToolStripMenuItem();
            toolStripSeparator6 = new ToolStripSeparator();
            mainMenu_EditMenu_SelectAll = new ToolStripMenuItem();
            mainMenu_PlayMenu = new ToolStripMenuItem();
            mainMenu_PlayMenu_Play = new ToolStripMenuItem();
            mainMenu_PlayMenu_Previous = new ToolStripMenuItem();
            mainMenu_PlayMenu_Next = new ToolStripMenuItem();
            toolStripSeparator23 = new ToolStripSeparator();
            mainMenu_PlayMenu_IntroSkipPlay = new ToolStripMenuItem();
            toolStripSeparator24 = new ToolStripSeparator();
            mainMenu_PlayMenu_VolumeUp = new ToolStripMenuItem();
            mainMenu_PlayMenu_VolumeDown = new ToolStripMenuItem();
            mainMenu_PlayMenu_VolumeMute = new ToolStripMenuItem();
            mainMenu_ToolMenu = new ToolStripMenuItem();
            mainMenu_ToolMenu_UpdateLibrary = new ToolStripMenuItem();
            toolStripSeparator7 = new ToolStripSeparator();
            mainMenu_ToolMenu_OptionSetting = new ToolStripMenuItem();
            mainMenu_HelpMenu = new ToolStripMenuItem();
            mainMenu_HelpMenu_Help = new ToolStripMenuItem();
            toolStripSeparator8 = new ToolStripSeparator();
            mainMenu_HelpMenu_UpdateInfomation = new ToolStripMenuItem();
            toolStripSeparator9 = new ToolStripSeparator();
            mainMenu_HelpMenu_Version = new ToolStripMenuItem();
            openFileImportDialog = new OpenFileDialog();
            folderImportBrowserDialog = new FolderBrowserDialog();
            executeProcess = new Process();
            dragImageList = new ImageList(components);
            playlistExportFileDialog = new SaveFileDialog();
            toolTipMainFrame = new ToolTip(components);
            searchBar_SelectItemList = new IxdavoImageButton();
            searchBar_SearchFavoriteButton = new IxdavoStarRatingButton();
            searchBar_SearchText = new IxdavoSearchTextBox();
            searchBar_SelectedItemIcon = new IxdavoImagePanel();
            buttonShowSong = new IxdavoImageButton();
            playerPanel_ButtonPlayPause = new IxdavoImageButton();
            playerPanel_ButtonForward = new IxdavoImageButton();
            playerPanel_ButtonBackward = new IxdavoImageButton();
            playerPanel_ButtonZapPlaybackChange = new IxdavoImageButton();
            syncExcuteButton = new IxdavoSyncButton();
            buttonLassoBackAnalysis = new IxdavoAnimationIconButton();
            imgaeList_LassoBackAnalysis = new IxdavoImgaeList(components);
            toolBar = new ToolStrip();
            toolBar_FileImport = new IxdavoToolStripButton();
            toolBar_FolderImport = new IxdavoToolStripButton();
            toolBar_NewPlaylist = new IxdavoToolStripButton();
            toolBar_AutoPlaylist = new IxdavoToolStripButton();
            toolBar_Property = new IxdavoToolStripButton();
            toolBar_LibraryUpdate = new IxdavoToolStripButton();
            toolBar_OptionSetting = new IxdavoToolStripButton();
            toolBar_Help = new IxdavoToolStripButton();
            contextMenu_IntroSkipTime = new ContextMenuStrip(components);
            contextMenu_IntroSkipTime_Undo = new ToolStripMenuItem();
            panelUpper = new Panel();
            playerButtonPanel = new IxdavoBorderPanel();
            playerPanel_Volume = new IxdavoVolume();
            ixdavoPlayerPanel = new IxdavoBorderPanel();
            playerPanel_TimeBar = new IxdavoPlayTimeBar();
            playerPanel_TrackName = new IxdavoTrackNameLabel();
            playerPanel_ArtistName = new IxdavoAlbumArtistLabel();
            playerPanel_AlbumArt = new IxdavoAlbumArtPictureBox();
            tableLayoutPanelToolBar = new TableLayoutPanel();
            searchPanel = new IxdavoSearchPanel();
            buttonDeleteSearchText = new IxdavoImageButton();
            searchBar_SearchIcon = new IxdavoImagePanel();
            pictureBoxZalnodorLogo = new PictureBox();
            contextMenuSearchType = new ContextMenuStrip(components);
            searchBar_Condition_All = new ToolStripMenuItem();
            searchBar_Condition_Title = new ToolStripMenuItem();
            searchBar_Condition_Artist = new ToolStripMenuItem();
            searchBar_Condition_Album = new ToolStripMenuItem();
            searchBar_Condition_Genre = new ToolStripMenuItem();
            searchBar_Condition_Year = new ToolStripMenuItem();
            searchBar_Condition_Favorite = new ToolStripMenuItem();
            timerFileListSelect = new System.Windows.Forms.Timer(components);
            splitContainer_MainFrame = new IxdavoSplitContainerNF();
            statusStrip_Target = new IxdavoStatusStrip();
            statusStrip_Target_Label = new ToolStripStatusLabel();
            panelTargetInfo = new Panel();
            buttonUpdateTargetInfo = new Button();
            groupBoxTargetInfo = new GroupBox();
            textBoxTargetFolderPathValue = new TextBox();
            textBoxTargetNameValue = new TextBox();
            groupBoxTargetCondition = new GroupBox();
            checkBoxSetting_WriteTagInfo = new CheckBox();
            checkBoxSetting_IntroScan = new CheckBox();
            checkBoxSetting_Normalize = new CheckBox();
            checkBoxSetting_AlbumArt = new CheckBox();
            labelTargetMediaSizeValue = new Label();
            labelTargetModelNameValue = new Label();
            labelTargetFolderPath = new Label();
            labelTargetMediaSize = new Label();
            labelTargetName = new Label();
            labelTargetModelName = new Label();
            buttonChangeIcon = new Button();
            pictureBoxTargetIcon = new PictureBox();
            panelUnregistTargetInfo = new Panel();
            buttonUnregistTarget_CreateDatabase = new Button();
            buttonUnregistTarget_Regist = new Button();
            labelUnregistTargetDescription = new Label();
            panelFileListbackgroundPanel = new Panel();
            splitContainer_NavigationFileListSplit = new IxdavoSplitContainerNF();
            splitContainer_NavigationSplit = new IxdavoSplitContainerNF();
            artistListBox = new IxdavoMultiSelectableListBox();
            contextMenu_ArtistAlbum = new ContextMenuStrip(components);
            contextMenu_ArtistAlbum_Property = new ToolStripMenuItem();
            toolStripSeparator25 = new ToolStripSeparator();
            contextMenu_ArtistAlbum_SearchAlbum = new ToolStripMenuItem();
            contextMenu_ArtistAlbum_SearchArtist = new ToolStripMenuItem();
            toolStripSeparator26 = new ToolStripSeparator();
            contextMenu_ArtistAlbum_LookupSong = new ToolStripMenuItem();
            headerStrip_Artist = new IxdavoHeaderStrip();
            headerStrip_Artist_Label = new ToolStripStatusLabel();
            albumListBox = new IxdavoMultiSelectableListBox();
            headerStrip_Album = new IxdavoHeaderStrip();
            headerStrip_Album_Label = new ToolStripStatusLabel();
            analysisProgressBar = new IxdavoAnalysisProgressBar();
            labelAnalysisFileName = new IxdavoAnalysisFileNameLable();
            fileListDataGridView = new IxdavoDataGridView();
            headerStrip_FileList = new IxdavoHeaderStrip();
            headerStrip_FileList_Label = new ToolStripStatusLabel();
            labelLassoBackAnalysisButton = new ToolStripStatusLabel();
            statusStrip_FileList = new IxdavoStatusStrip();
            statusStrip_FileList_Label = new ToolStripStatusLabel();
            imgaeListArtistAlbumList = new IxdavoImgaeList(components);
            panel_Library.SuspendLayout();
            libraryTargetContextMenu.SuspendLayout();
            targetViewContextMenu.SuspendLayout();
            contextMenuTargetSelector.SuspendLayout();
            fileListContext.SuspendLayout();
            contextMenuDisplayItem.SuspendLayout();
            libraryViewContextMenu.SuspendLayout();
            contextMenu_ClimaxTime.SuspendLayout();
            mainMenu.SuspendLayout();
            toolBar.SuspendLayout();
            contextMenu_IntroSkipTime.SuspendLayout();
            panelUpper.SuspendLayout();
            playerButtonPanel.SuspendLayout();
            ixdavoPlayerPanel.SuspendLayout();
            ((ISupportInitialize)playerPanel_AlbumArt).BeginInit();
            tableLayoutPanelToolBar.SuspendLayout();
            searchPanel.SuspendLayout();
            ((ISupportInitialize)pictureBoxZalnodorLogo).BeginInit();
            contextMenuSearchType.SuspendLayout();
            splitContainer_MainFrame.Panel1.SuspendLayout();
            splitContainer_MainFrame.Panel2.SuspendLayout();
            splitContainer_MainFrame.SuspendLayout();
            statusStrip_Target.SuspendLayout();
            panelTargetInfo.SuspendLayout();
            groupBoxTargetInfo.SuspendLayout();
            groupBoxTargetCondition.SuspendLayout();
            ((ISupportInitialize)pictureBoxTargetIcon).BeginInit();
            panelUnregistTargetInfo.SuspendLayout();
            panelFileListbackgroundPanel.SuspendLayout();
            splitContainer_NavigationFileListSplit.Panel1.SuspendLayout();
            splitContainer_NavigationFileListSplit.Panel2.SuspendLayout();
            splitContainer_NavigationFileListSplit.SuspendLayout();
            splitContainer_NavigationSplit.Panel1.SuspendLayout();
            splitContainer_NavigationSplit.Panel2.SuspendLayout();
            splitContainer_NavigationSplit.SuspendLayout();
            contextMenu_ArtistAlbum.SuspendLayout();
            headerStrip_Artist.SuspendLayout();
            headerStrip_Album.SuspendLayout();
            ((ISupportInitialize)fileListDataGridView).BeginInit();
            headerStrip_FileList.SuspendLayout();
            statusStrip_FileList.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_Library
            // 
            resources.ApplyResources(panel_Library, "panel_Library");
            panel_Library.Controls.Add(libraryTargetTreeView);
            panel_Library.Name = "panel_Library";
            // 
            // libraryTargetTreeView
            // 
            libraryTargetTreeView.AllowDrop = true;
            libraryTargetTreeView.BackColor = Color.White;
            libraryTargetTreeView.BorderStyle = BorderStyle.FixedSingle;
            libraryTargetTreeView.ContextMenuStrip = libraryTargetContextMenu;
            resources.ApplyResources(libraryTargetTreeView, "libraryTargetTreeView");
            libraryTargetTreeView.DrawMode = TreeViewDrawMode.OwnerDrawAll;
            libraryTargetTreeView.ForeColor = Color.Black;
            libraryTargetTreeView.HotColorEnd = Color.FromArgb(224, 231, 238);
            libraryTargetTreeView.HotColorStart = Color.FromArgb(224, 231, 238);
            libraryTargetTreeView.HotGradMode = LinearGradientMode.Horizontal;
            libraryTargetTreeView.IconImageList = imgaeList_LibraryTargetView;
            libraryTargetTreeView.ImageMinus = (Image)resources.GetObject("libraryTargetTreeView.ImageMinus");
            libraryTargetTreeView.ImagePlus = (Image)resources.GetObject("libraryTargetTreeView.ImagePlus");
            libraryTargetTreeView.ItemHeight = 20;
            libraryTargetTreeView.LabelEdit = true;
            libraryTargetTreeView.Name = "libraryTargetTreeView";
            libraryTargetTreeView.SelectionActiveColorEnd = Color.FromArgb(146, 138, 253);
            libraryTargetTreeView.SelectionActiveColorStart = Color.FromArgb(39, 0, 61);
            libraryTargetTreeView.SelectionActiveGradMode = LinearGradientMode.Horizontal;
            libraryTargetTreeView.SelectionDeactiveColorEnd = Color.FromArgb(230, 235, 248);
            libraryTargetTreeView.SelectionDeactiveColorStart = Color.FromArgb(192, 205, 228);
            libraryTargetTreeView.SelectionDeactiveGradMode = LinearGradientMode.Horizontal;
            libraryTargetTreeView.UseDragImage = false;
            // 
            // libraryTargetContextMenu
            // 
            libraryTargetContextMenu.Items.AddRange(new ToolStripItem[] {
                libraryTargetContextMenu_Delete,
                toolStripSeparator27,
                libraryTargetContextMenu_Rename,
                toolStripSeparator28,
                libraryTargetContextMenu_NewPlaylist,
                libraryTargetContextMenu_NewDynamicPlaylist,
                toolStripSeparator29,
                libraryTargetContextMenu_WriteCDR,
                toolStripSeparator30,
                libraryTargetContextMenu_Property});
            libraryTargetContextMenu.Name = "libraryTargetContextMenu";
            resources.ApplyResources(libraryTargetContextMenu, "libraryTargetContextMenu");
            libraryTargetContextMenu_Delete.Name = "libraryTargetContextMenu_Delete";
            resources.ApplyResources(libraryTargetContextMenu_Delete, "libraryTargetContextMenu_Delete");
            toolStripSeparator27.Name = "toolStripSeparator27";
            resources.ApplyResources(toolStripSeparator27, "toolStripSeparator27");
            libraryTargetContextMenu_Rename.Name = "libraryTargetContextMenu_Rename";
            resources.ApplyResources(libraryTargetContextMenu_Rename, "libraryTargetContextMenu_Rename");
            toolStripSeparator28.Name = "toolStripSeparator28";
            resources.ApplyResources(toolStripSeparator28, "toolStripSeparator28");
            libraryTargetContextMenu_NewPlaylist.Name = "libraryTargetContextMenu_NewPlaylist";
            resources.ApplyResources(libraryTargetContextMenu_NewPlaylist, "libraryTargetContextMenu_NewPlaylist");
            libraryTargetContextMenu_NewDynamicPlaylist.Name = "libraryTargetContextMenu_NewDynamicPlaylist";
            resources.ApplyResources(libraryTargetContextMenu_NewDynamicPlaylist, "libraryTargetContextMenu_NewDynamicPlaylist");
            toolStripSeparator29.Name = "toolStripSeparator29";
            resources.ApplyResources(toolStripSeparator29, "toolStripSeparator29");
            libraryTargetContextMenu_WriteCDR.Name = "libraryTargetContextMenu_WriteCDR";
            resources.ApplyResources(libraryTargetContextMenu_WriteCDR, "libraryTargetContextMenu_WriteCDR");
            toolStripSeparator30.Name = "toolStripSeparator30";
            resources.ApplyResources(toolStripSeparator30, "toolStripSeparator30");
            libraryTargetContextMenu_Property.Name = "libraryTargetContextMenu_Property";
            resources.ApplyResources(libraryTargetContextMenu_Property, "libraryTargetContextMenu_Property");
            // 
            // imgaeList_LibraryTargetView
            // 
            imgaeList_LibraryTargetView.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeList_LibraryTargetView.Items"));
            imgaeList_LibraryTargetView.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeList_LibraryTargetView.Items1"));
            imgaeList_LibraryTargetView.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeList_LibraryTargetView.Items2"));
            imgaeList_LibraryTargetView.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeList_LibraryTargetView.Items3"));
            imgaeList_LibraryTargetView.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeList_LibraryTargetView.Items4"));
            imgaeList_LibraryTargetView.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeList_LibraryTargetView.Items5"));
            // 
            // imgaeListCategory
            // 
            imgaeListCategory.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeListCategory.Items"));
            imgaeListCategory.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeListCategory.Items1"));
            imgaeListCategory.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeListCategory.Items2"));
            imgaeListCategory.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeListCategory.Items3"));
            imgaeListCategory.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeListCategory.Items4"));
            imgaeListCategory.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeListCategory.Items5"));
            imgaeListCategory.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeListCategory.Items6"));
            imgaeListCategory.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeListCategory.Items7"));
            imgaeListCategory.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeListCategory.Items8"));
            // 
            // targetViewContextMenu
            // 
            targetViewContextMenu.Items.AddRange(new ToolStripItem[] {
                targetContext_Delete,
                toolStripSeparator14,
                targetContext_ChangePalylistName,
                toolStripSeparator15,
                targetContext_NewPalylist,
                targetContext_NewAutoPalylist,
                toolStripSeparator19,
                targetContext_Property});
            targetViewContextMenu.Name = "targetViewContextMenu";
            resources.ApplyResources(targetViewContextMenu, "targetViewContextMenu");
            targetContext_Delete.Name = "targetContext_Delete";
            resources.ApplyResources(targetContext_Delete, "targetContext_Delete");
            toolStripSeparator14.Name = "toolStripSeparator14";
            resources.ApplyResources(toolStripSeparator14, "toolStripSeparator14");
            targetContext_ChangePalylistName.Name = "targetContext_ChangePalylistName";
            resources.ApplyResources(targetContext_ChangePalylistName, "targetContext_ChangePalylistName");
            toolStripSeparator15.Name = "toolStripSeparator15";
            resources.ApplyResources(toolStripSeparator15, "toolStripSeparator15");
            targetContext_NewPalylist.Name = "targetContext_NewPalylist";
            resources.ApplyResources(targetContext_NewPalylist, "targetContext_NewPalylist");
            targetContext_NewAutoPalylist.Name = "targetContext_NewAutoPalylist";
            resources.ApplyResources(targetContext_NewAutoPalylist, "targetContext_NewAutoPalylist");
            targetContext_NewAutoPalylist.Click += new EventHandler(mainMenu_FileMenu_AutoPlaylist_Click);
            toolStripSeparator19.Name = "toolStripSeparator19";
            resources.ApplyResources(toolStripSeparator19, "toolStripSeparator19");
            targetContext_Property.Name = "targetContext_Property";
            resources.ApplyResources(targetContext_Property, "targetContext_Property");
            // 
            // imgaeListTargetView
            // 
            imgaeListTargetView.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeListTargetView.Items"));
            imgaeListTargetView.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeListTargetView.Items1"));
            imgaeListTargetView.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeListTargetView.Items2"));
            imgaeListTargetView.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeListTargetView.Items3"));
            // 
            // contextMenuTargetSelector
            // 
            contextMenuTargetSelector.Items.AddRange(new ToolStripItem[] {
                targetSelectorContextMenu_DeviceInfo,
                targetSelectorContextMenu_SetupTargetCondition,
                targetSelectorContextMenu_CDWritting,
                toolStripSeparator21,
                targetSelectorContextMenu_Delete,
                toolStripSeparator22,
                targetSelectorContextMenu_CreateCdrFolder});
            contextMenuTargetSelector.Name = "contextMenuTargetSelector";
            resources.ApplyResources(contextMenuTargetSelector, "contextMenuTargetSelector");
            targetSelectorContextMenu_DeviceInfo.Name = "targetSelectorContextMenu_DeviceInfo";
            resources.ApplyResources(targetSelectorContextMenu_DeviceInfo, "targetSelectorContextMenu_DeviceInfo");
            targetSelectorContextMenu_SetupTargetCondition.Name = "targetSelectorContextMenu_SetupTargetCondition";
            resources.ApplyResources(targetSelectorContextMenu_SetupTargetCondition, "targetSelectorContextMenu_SetupTargetCondition");
            targetSelectorContextMenu_CDWritting.Name = "targetSelectorContextMenu_CDWritting";
            resources.ApplyResources(targetSelectorContextMenu_CDWritting, "targetSelectorContextMenu_CDWritting");
            toolStripSeparator21.Name = "toolStripSeparator21";
            resources.ApplyResources(toolStripSeparator21, "toolStripSeparator21");
            targetSelectorContextMenu_Delete.Name = "targetSelectorContextMenu_Delete";
            resources.ApplyResources(targetSelectorContextMenu_Delete, "targetSelectorContextMenu_Delete");
            toolStripSeparator22.Name = "toolStripSeparator22";
            resources.ApplyResources(toolStripSeparator22, "toolStripSeparator22");
            targetSelectorContextMenu_CreateCdrFolder.Name = "targetSelectorContextMenu_CreateCdrFolder";
            resources.ApplyResources(targetSelectorContextMenu_CreateCdrFolder, "targetSelectorContextMenu_CreateCdrFolder");
            // 
            // fileListContext
            // 
            fileListContext.Items.AddRange(new ToolStripItem[] {
                fileListContext_Property,
                fileListContext_Favarite,
                toolStripSeparator12,
                fileListContext_Delete,
                toolStripSeparator13,
                fileListContext_AddPlaylistToTarget,
                toolStripSeparator16,
                fileListContext_AnalyzeRequest,
                toolStripMenuItem1,
                webSearchAmazonToolStripMenuItem,
                webSearchWikipediaToolStripMenuItem,
                toolStripSeparator18,
                fileListContext_LookupSong});
            fileListContext.Name = "fileListContext";
            resources.ApplyResources(fileListContext, "fileListContext");
            fileListContext.Opening += new CancelEventHandler(fileListContext_Opening);
            fileListContext_Property.Name = "fileListContext_Property";
            resources.ApplyResources(fileListContext_Property, "fileListContext_Property");
            fileListContext_Property.Click += new EventHandler(fileListContext_Property_Click);
            fileListContext_Favarite.DropDownItems.AddRange(new ToolStripItem[] {
                fileListContext_Favarite_None,
                fileListContext_Favarite_1,
                fileListContext_Favarite_2,
                fileListContext_Favarite_3,
                fileListContext_Favarite_4,
                fileListContext_Favarite_5});
            fileListContext_Favarite.Name = "fileListContext_Favarite";
            resources.ApplyResources(fileListContext_Favarite, "fileListContext_Favarite");
            fileListContext_Favarite_None.Checked = true;
            fileListContext_Favarite_None.CheckState = CheckState.Checked;
            fileListContext_Favarite_None.Name = "fileListContext_Favarite_None";
            resources.ApplyResources(fileListContext_Favarite_None, "fileListContext_Favarite_None");
            fileListContext_Favarite_None.Tag = "0";
            fileListContext_Favarite_None.Click += new EventHandler(fileListContext_Favarite_Click);
            fileListContext_Favarite_1.Name = "fileListContext_Favarite_1";
            resources.ApplyResources(fileListContext_Favarite_1, "fileListContext_Favarite_1");
            fileListContext_Favarite_1.StarCount = 1;
            fileListContext_Favarite_1.StarImage = (Image)resources.GetObject("fileListContext_Favarite_1.StarImage");
            fileListContext_Favarite_1.Tag = "1";
            fileListContext_Favarite_1.Click += new EventHandler(fileListContext_Favarite_Click);
            fileListContext_Favarite_2.Name = "fileListContext_Favarite_2";
            resources.ApplyResources(fileListContext_Favarite_2, "fileListContext_Favarite_2");
            fileListContext_Favarite_2.StarCount = 2;
            fileListContext_Favarite_2.StarImage = (Image)resources.GetObject("fileListContext_Favarite_2.StarImage");
            fileListContext_Favarite_2.Tag = "2";
            fileListContext_Favarite_2.Click += new EventHandler(fileListContext_Favarite_Click);
            fileListContext_Favarite_3.Name = "fileListContext_Favarite_3";
            resources.ApplyResources(fileListContext_Favarite_3, "fileListContext_Favarite_3");
            fileListContext_Favarite_3.StarCount = 3;
            fileListContext_Favarite_3.StarImage = (Image)resources.GetObject("fileListContext_Favarite_3.StarImage");
            fileListContext_Favarite_3.Tag = "3";
            fileListContext_Favarite_3.Click += new EventHandler(fileListContext_Favarite_Click);
            fileListContext_Favarite_4.Name = "fileListContext_Favarite_4";
            resources.ApplyResources(fileListContext_Favarite_4, "fileListContext_Favarite_4");
            fileListContext_Favarite_4.StarCount = 4;
            fileListContext_Favarite_4.StarImage = (Image)resources.GetObject("fileListContext_Favarite_4.StarImage");
            fileListContext_Favarite_4.Tag = "4";
            fileListContext_Favarite_4.Click += new EventHandler(fileListContext_Favarite_Click);
            fileListContext_Favarite_5.Name = "fileListContext_Favarite_5";
            resources.ApplyResources(fileListContext_Favarite_5, "fileListContext_Favarite_5");
            fileListContext_Favarite_5.StarCount = 5;
            fileListContext_Favarite_5.StarImage = (Image)resources.GetObject("fileListContext_Favarite_5.StarImage");
            fileListContext_Favarite_5.Tag = "5";
            fileListContext_Favarite_5.Click += new EventHandler(fileListContext_Favarite_Click);
            toolStripSeparator12.Name = "toolStripSeparator12";
            resources.ApplyResources(toolStripSeparator12, "toolStripSeparator12");
            fileListContext_Delete.Name = "fileListContext_Delete";
            resources.ApplyResources(fileListContext_Delete, "fileListContext_Delete");
            fileListContext_Delete.Click += new EventHandler(fileListContext_Delete_Click);
            toolStripSeparator13.Name = "toolStripSeparator13";
            resources.ApplyResources(toolStripSeparator13, "toolStripSeparator13");
            fileListContext_AddPlaylistToTarget.Name = "fileListContext_AddPlaylistToTarget";
            resources.ApplyResources(fileListContext_AddPlaylistToTarget, "fileListContext_AddPlaylistToTarget");
            toolStripSeparator16.Name = "toolStripSeparator16";
            resources.ApplyResources(toolStripSeparator16, "toolStripSeparator16");
            fileListContext_AnalyzeRequest.Name = "fileListContext_AnalyzeRequest";
            resources.ApplyResources(fileListContext_AnalyzeRequest, "fileListContext_AnalyzeRequest");
            fileListContext_AnalyzeRequest.Click += new EventHandler(fileListContext_AnalyzeRequest_Click);
            toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(toolStripMenuItem1, "toolStripMenuItem1");
            webSearchAmazonToolStripMenuItem.Name = "webSearchAmazonToolStripMenuItem";
            resources.ApplyResources(webSearchAmazonToolStripMenuItem, "webSearchAmazonToolStripMenuItem");
            webSearchAmazonToolStripMenuItem.Click += new EventHandler(webSearchAmazonToolStripMenuItem_Click);
            webSearchWikipediaToolStripMenuItem.Name = "webSearchWikipediaToolStripMenuItem";
            resources.ApplyResources(webSearchWikipediaToolStripMenuItem, "webSearchWikipediaToolStripMenuItem");
            webSearchWikipediaToolStripMenuItem.Click += new EventHandler(webSearchWikipediaToolStripMenuItem_Click);
            toolStripSeparator18.Name = "toolStripSeparator18";
            resources.ApplyResources(toolStripSeparator18, "toolStripSeparator18");
            fileListContext_LookupSong.Name = "fileListContext_LookupSong";
            resources.ApplyResources(fileListContext_LookupSong, "fileListContext_LookupSong");
            fileListContext_LookupSong.Click += new EventHandler(fileListContext_LookupSong_Click);
            // 
            // contextMenuDisplayItem
            // 
            contextMenuDisplayItem.Items.AddRange(new ToolStripItem[] {
                contextMenuDisplayItem_Album,
                contextMenuDisplayItem_Artist,
                contextMenuDisplayItem_Genre,
                contextMenuDisplayItem_TrackNo,
                contextMenuDisplayItem_Publisher,
                contextMenuDisplayItem_Year,
                contextMenuDisplayItem_Size,
                contextMenuDisplayItem_Comment,
                contextMenuDisplayItem_Duration,
                contextMenuDisplayItem_EncFormat,
                contextMenuDisplayItem_SamplingRate,
                contextMenuDisplayItem_BitRate,
                contextMenuDisplayItem_Favarite,
                contextMenuDisplayItem_AnalysisState,
                contextMenuDisplayItem_Writter,
                contextMenuDisplayItem_Composer,
                contextMenuDisplayItem_FileName,
                contextMenuDisplayItem_FilePath,
                contextMenuDisplayItem_ResistDate,
                contextMenuDisplayItem_FileCreatedDate,
                contextMenuDisplayItem_LastSyncDate,
                contextMenuDisplayItem_AlbumArtStatus,
                contextMenuDisplayItem_TrackLookupStatus});
            contextMenuDisplayItem.Name = "contextMenuDisplayItem";
            resources.ApplyResources(contextMenuDisplayItem, "contextMenuDisplayItem");
            contextMenuDisplayItem.Opening += new CancelEventHandler(contextMenuDisplayItem_Opening);
            contextMenuDisplayItem_Album.Name = "contextMenuDisplayItem_Album";
            resources.ApplyResources(contextMenuDisplayItem_Album, "contextMenuDisplayItem_Album");
            contextMenuDisplayItem_Album.Click += new EventHandler(contextMenuDisplayItem_Click);
            contextMenuDisplayItem_Artist.Name = "contextMenuDisplayItem_Artist";
            resources.ApplyResources(contextMenuDisplayItem_Artist, "contextMenuDisplayItem_Artist");
            contextMenuDisplayItem_Artist.Click += new EventHandler(contextMenuDisplayItem_Click);
            contextMenuDisplayItem_Genre.Name = "contextMenuDisplayItem_Genre";
            resources.ApplyResources(contextMenuDisplayItem_Genre, "contextMenuDisplayItem_Genre");
            contextMenuDisplayItem_Genre.Click += new EventHandler(contextMenuDisplayItem_Click);
            contextMenuDisplayItem_TrackNo.Name = "contextMenuDisplayItem_TrackNo";
            resources.ApplyResources(contextMenuDisplayItem_TrackNo, "contextMenuDisplayItem_TrackNo");
            contextMenuDisplayItem_TrackNo.Click += new EventHandler(contextMenuDisplayItem_Click);
            contextMenuDisplayItem_Publisher.Name = "contextMenuDisplayItem_Publisher";
            resources.ApplyResources(contextMenuDisplayItem_Publisher, "contextMenuDisplayItem_Publisher");
            contextMenuDisplayItem_Publisher.Click += new EventHandler(contextMenuDisplayItem_Click);
            contextMenuDisplayItem_Year.Name = "contextMenuDisplayItem_Year";
            resources.ApplyResources(contextMenuDisplayItem_Year, "contextMenuDisplayItem_Year");
            contextMenuDisplayItem_Year.Click += new EventHandler(contextMenuDisplayItem_Click);
            contextMenuDisplayItem_Size.Name = "contextMenuDisplayItem_Size";
            resources.ApplyResources(contextMenuDisplayItem_Size, "contextMenuDisplayItem_Size");
            contextMenuDisplayItem_Size.Click += new EventHandler(contextMenuDisplayItem_Click);
            contextMenuDisplayItem_Comment.Name = "contextMenuDisplayItem_Comment";
            resources.ApplyResources(contextMenuDisplayItem_Comment, "contextMenuDisplayItem_Comment");
            contextMenuDisplayItem_Comment.Click += new EventHandler(contextMenuDisplayItem_Click);
            contextMenuDisplayItem_Duration.Name = "contextMenuDisplayItem_Duration";
            resources.ApplyResources(contextMenuDisplayItem_Duration, "contextMenuDisplayItem_Duration");
            contextMenuDisplayItem_Duration.Click += new EventHandler(contextMenuDisplayItem_Click);
            contextMenuDisplayItem_EncFormat.Name = "contextMenuDisplayItem_EncFormat";
            resources.ApplyResources(contextMenuDisplayItem_EncFormat, "contextMenuDisplayItem_EncFormat");
            contextMenuDisplayItem_EncFormat.Click += new EventHandler(contextMenuDisplayItem_Click);
            contextMenuDisplayItem_SamplingRate.Name = "contextMenuDisplayItem_SamplingRate";
            resources.ApplyResources(contextMenuDisplayItem_SamplingRate, "contextMenuDisplayItem_SamplingRate");
            contextMenuDisplayItem_SamplingRate.Click += new EventHandler(contextMenuDisplayItem_Click);
            contextMenuDisplayItem_BitRate.Name = "contextMenuDisplayItem_BitRate";
            resources.ApplyResources(contextMenuDisplayItem_BitRate, "contextMenuDisplayItem_BitRate");
            contextMenuDisplayItem_BitRate.Click += new EventHandler(contextMenuDisplayItem_Click);
            contextMenuDisplayItem_Favarite.Name = "contextMenuDisplayItem_Favarite";
            resources.ApplyResources(contextMenuDisplayItem_Favarite, "contextMenuDisplayItem_Favarite");
            contextMenuDisplayItem_Favarite.Click += new EventHandler(contextMenuDisplayItem_Click);
            contextMenuDisplayItem_AnalysisState.Name = "contextMenuDisplayItem_AnalysisState";
            resources.ApplyResources(contextMenuDisplayItem_AnalysisState, "contextMenuDisplayItem_AnalysisState");
            contextMenuDisplayItem_AnalysisState.Click += new EventHandler(contextMenuDisplayItem_Click);
            contextMenuDisplayItem_Writter.Name = "contextMenuDisplayItem_Writter";
            resources.ApplyResources(contextMenuDisplayItem_Writter, "contextMenuDisplayItem_Writter");
            contextMenuDisplayItem_Writter.Click += new EventHandler(contextMenuDisplayItem_Click);
            contextMenuDisplayItem_Composer.Name = "contextMenuDisplayItem_Composer";
            resources.ApplyResources(contextMenuDisplayItem_Composer, "contextMenuDisplayItem_Composer");
            contextMenuDisplayItem_Composer.Click += new EventHandler(contextMenuDisplayItem_Click);
            contextMenuDisplayItem_FileName.Name = "contextMenuDisplayItem_FileName";
            resources.ApplyResources(contextMenuDisplayItem_FileName, "contextMenuDisplayItem_FileName");
            contextMenuDisplayItem_FileName.Click += new EventHandler(contextMenuDisplayItem_Click);
            contextMenuDisplayItem_FilePath.Name = "contextMenuDisplayItem_FilePath";
            resources.ApplyResources(contextMenuDisplayItem_FilePath, "contextMenuDisplayItem_FilePath");
            contextMenuDisplayItem_FilePath.Click += new EventHandler(contextMenuDisplayItem_Click);
            contextMenuDisplayItem_ResistDate.Name = "contextMenuDisplayItem_ResistDate";
            resources.ApplyResources(contextMenuDisplayItem_ResistDate, "contextMenuDisplayItem_ResistDate");
            contextMenuDisplayItem_ResistDate.Click += new EventHandler(contextMenuDisplayItem_Click);
            contextMenuDisplayItem_FileCreatedDate.Name = "contextMenuDisplayItem_FileCreatedDate";
            resources.ApplyResources(contextMenuDisplayItem_FileCreatedDate, "contextMenuDisplayItem_FileCreatedDate");
            contextMenuDisplayItem_FileCreatedDate.Click += new EventHandler(contextMenuDisplayItem_Click);
            contextMenuDisplayItem_LastSyncDate.Name = "contextMenuDisplayItem_LastSyncDate";
            resources.ApplyResources(contextMenuDisplayItem_LastSyncDate, "contextMenuDisplayItem_LastSyncDate");
            contextMenuDisplayItem_LastSyncDate.Click += new EventHandler(contextMenuDisplayItem_Click);
            contextMenuDisplayItem_AlbumArtStatus.Name = "contextMenuDisplayItem_AlbumArtStatus";
            resources.ApplyResources(contextMenuDisplayItem_AlbumArtStatus, "contextMenuDisplayItem_AlbumArtStatus");
            contextMenuDisplayItem_AlbumArtStatus.Click += new EventHandler(contextMenuDisplayItem_Click);
            contextMenuDisplayItem_TrackLookupStatus.Name = "contextMenuDisplayItem_TrackLookupStatus";
            resources.ApplyResources(contextMenuDisplayItem_TrackLookupStatus, "contextMenuDisplayItem_TrackLookupStatus");
            contextMenuDisplayItem_TrackLookupStatus.Click += new EventHandler(contextMenuDisplayItem_Click);
            // 
            // libraryViewContextMenu
            // 
            libraryViewContextMenu.Items.AddRange(new ToolStripItem[] {
                libraryContext_DeletePlaylist,
                toolStripSeparator10,
                libraryContext_ChangePlaylistName,
                toolStripSeparator11,
                libraryContext_AddNewPlaylist});
            libraryViewContextMenu.Name = "contextMenuStrip1";
            resources.ApplyResources(libraryViewContextMenu, "libraryViewContextMenu");
            libraryContext_DeletePlaylist.Name = "libraryContext_DeletePlaylist";
            resources.ApplyResources(libraryContext_DeletePlaylist, "libraryContext_DeletePlaylist");
            toolStripSeparator10.Name = "toolStripSeparator10";
            resources.ApplyResources(toolStripSeparator10, "toolStripSeparator10");
            libraryContext_ChangePlaylistName.Name = "libraryContext_ChangePlaylistName";
            resources.ApplyResources(libraryContext_ChangePlaylistName, "libraryContext_ChangePlaylistName");
            toolStripSeparator11.Name = "toolStripSeparator11";
            resources.ApplyResources(toolStripSeparator11, "toolStripSeparator11");
            libraryContext_AddNewPlaylist.Name = "libraryContext_AddNewPlaylist";
            resources.ApplyResources(libraryContext_AddNewPlaylist, "libraryContext_AddNewPlaylist");
            // 
            // contextMenu_ClimaxTime
            // 
            contextMenu_ClimaxTime.Items.AddRange(new ToolStripItem[] {
                contextMenu_ClimaxTime_Undo});
            contextMenu_ClimaxTime.Name = "contextMenu_ClimaxTime";
            resources.ApplyResources(contextMenu_ClimaxTime, "contextMenu_ClimaxTime");
            contextMenu_ClimaxTime.Opening += new CancelEventHandler(contextMenu_ClimaxTime_Opening);
            contextMenu_ClimaxTime_Undo.Name = "contextMenu_ClimaxTime_Undo";
            resources.ApplyResources(contextMenu_ClimaxTime_Undo, "contextMenu_ClimaxTime_Undo");
            contextMenu_ClimaxTime_Undo.Click += new EventHandler(contextMenu_ClimaxTime_Undo_Click);
            // 
            // mainMenu
            // 
            mainMenu.Items.AddRange(new ToolStripItem[] {
                mainMenu_FileMenu,
                mainMenu_EditMenu,
                mainMenu_PlayMenu,
                mainMenu_ToolMenu,
                mainMenu_HelpMenu});
            resources.ApplyResources(mainMenu, "mainMenu");
            mainMenu.Name = "mainMenu";
            mainMenu_FileMenu.DropDownItems.AddRange(new ToolStripItem[] {
                mainMenu_FileMenu_FileImport,
                mainMenu_FileMenu_FolderImport,
                toolStripSeparator20,
                mainMenu_FileMenu_CleanupDatabase,
                toolStripSeparator1,
                mainMenu_FileMenu_NewPlaylist,
                mainMenu_FileMenu_AutoPlaylist,
                toolStripSeparator2,
                mainMenu_FileMenu_ExportPlaylist,
                toolStripSeparator3,
                mainMenu_FileMenu_AddCdrFolder,
                toolStripSeparator17,
                mainMenu_FileMenu_Exit});
            mainMenu_FileMenu.Name = "mainMenu_FileMenu";
            resources.ApplyResources(mainMenu_FileMenu, "mainMenu_FileMenu");
            mainMenu_FileMenu.DropDownOpening += new EventHandler(mainMenu_FileMenu_DropDownOpening);
            mainMenu_FileMenu_FileImport.Name = "mainMenu_FileMenu_FileImport";
            resources.ApplyResources(mainMenu_FileMenu_FileImport, "mainMenu_FileMenu_FileImport");
            mainMenu_FileMenu_FileImport.Click += new EventHandler(mainMenu_FileMenu_FileImport_Click);
            mainMenu_FileMenu_FolderImport.Name = "mainMenu_FileMenu_FolderImport";
            resources.ApplyResources(mainMenu_FileMenu_FolderImport, "mainMenu_FileMenu_FolderImport");
            mainMenu_FileMenu_FolderImport.Click += new EventHandler(mainMenu_FileMenu_FolderImport_Click);
            toolStripSeparator20.Name = "toolStripSeparator20";
            resources.ApplyResources(toolStripSeparator20, "toolStripSeparator20");
            mainMenu_FileMenu_CleanupDatabase.Name = "mainMenu_FileMenu_CleanupDatabase";
            resources.ApplyResources(mainMenu_FileMenu_CleanupDatabase, "mainMenu_FileMenu_CleanupDatabase");
            mainMenu_FileMenu_CleanupDatabase.Click += new EventHandler(mainMenu_FileMenu_CleanupDatabase_Click);
            toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(toolStripSeparator1, "toolStripSeparator1");
            mainMenu_FileMenu_NewPlaylist.Name = "mainMenu_FileMenu_NewPlaylist";
            resources.ApplyResources(mainMenu_FileMenu_NewPlaylist, "mainMenu_FileMenu_NewPlaylist");
            mainMenu_FileMenu_NewPlaylist.Click += new EventHandler(mainMenu_FileMenu_NewPlaylist_Click);
            mainMenu_FileMenu_AutoPlaylist.Name = "mainMenu_FileMenu_AutoPlaylist";
            resources.ApplyResources(mainMenu_FileMenu_AutoPlaylist, "mainMenu_FileMenu_AutoPlaylist");
            mainMenu_FileMenu_AutoPlaylist.Click += new EventHandler(mainMenu_FileMenu_AutoPlaylist_Click);
            toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(toolStripSeparator2, "toolStripSeparator2");
            mainMenu_FileMenu_ExportPlaylist.Name = "mainMenu_FileMenu_ExportPlaylist";
            resources.ApplyResources(mainMenu_FileMenu_ExportPlaylist, "mainMenu_FileMenu_ExportPlaylist");
            mainMenu_FileMenu_ExportPlaylist.Click += new EventHandler(mainMenu_FileMenu_ExportPlaylist_Click);
            toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(toolStripSeparator3, "toolStripSeparator3");
            mainMenu_FileMenu_AddCdrFolder.Name = "mainMenu_FileMenu_AddCdrFolder";
            resources.ApplyResources(mainMenu_FileMenu_AddCdrFolder, "mainMenu_FileMenu_AddCdrFolder");
            mainMenu_FileMenu_AddCdrFolder.Click += new EventHandler(mainMenu_FileMenu_AddCdrFolder_Click);
            toolStripSeparator17.Name = "toolStripSeparator17";
            resources.ApplyResources(toolStripSeparator17, "toolStripSeparator17");
            mainMenu_FileMenu_Exit.Name = "mainMenu_FileMenu_Exit";
            resources.ApplyResources(mainMenu_FileMenu_Exit, "mainMenu_FileMenu_Exit");
            mainMenu_FileMenu_Exit.Click += new EventHandler(mainMenu_FileMenu_Exit_Click);
            mainMenu_EditMenu.DropDownItems.AddRange(new ToolStripItem[] {
                mainMenu_EditMenu_Copy,
                mainMenu_EditMenu_Paste,
                toolStripSeparator4,
                mainMenu_EditMenu_Property,
                toolStripSeparator5,
                mainMenu_EditMenu_Delete,
                toolStripSeparator6,
                mainMenu_EditMenu_SelectAll});
            mainMenu_EditMenu.Name = "mainMenu_EditMenu";
            resources.ApplyResources(mainMenu_EditMenu, "mainMenu_EditMenu");
            mainMenu_EditMenu.DropDownOpening += new EventHandler(mainMenu_EditMenu_DropDownOpening);
            mainMenu_EditMenu_Copy.Name = "mainMenu_EditMenu_Copy";
            resources.ApplyResources(mainMenu_EditMenu_Copy, "mainMenu_EditMenu_Copy");
            mainMenu_EditMenu_Copy.Click += new EventHandler(mainMenu_EditMenu_Copy_Click);
            mainMenu_EditMenu_Paste.Name = "mainMenu_EditMenu_Paste";
            resources.ApplyResources(mainMenu_EditMenu_Paste, "mainMenu_EditMenu_Paste");
            mainMenu_EditMenu_Paste.Click += new EventHandler(mainMenu_EditMenu_Paste_Click);
            toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(toolStripSeparator4, "toolStripSeparator4");
            mainMenu_EditMenu_Property.Name = "mainMenu_EditMenu_Property";
            resources.ApplyResources(mainMenu_EditMenu_Property, "mainMenu_EditMenu_Property");
            mainMenu_EditMenu_Property.Click += new EventHandler(mainMenu_EditMenu_Property_Click);
            toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(toolStripSeparator5, "toolStripSeparator5");
            mainMenu_EditMenu_Delete.Name = "mainMenu_EditMenu_Delete";
            resources.ApplyResources(mainMenu_EditMenu_Delete, "mainMenu_EditMenu_Delete");
            mainMenu_EditMenu_Delete.Click += new EventHandler(mainMenu_EditMenu_Delete_Click);
            toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(toolStripSeparator6, "toolStripSeparator6");
            mainMenu_EditMenu_SelectAll.Name = "mainMenu_EditMenu_SelectAll";
            resources.ApplyResources(mainMenu_EditMenu_SelectAll, "mainMenu_EditMenu_SelectAll");
            mainMenu_EditMenu_SelectAll.Click += new EventHandler(mainMenu_EditMenu_SelectAll_Click);
            mainMenu_PlayMenu.DropDownItems.AddRange(new ToolStripItem[] {
                mainMenu_PlayMenu_Play,
                mainMenu_PlayMenu_Previous,
                mainMenu_PlayMenu_Next,
                toolStripSeparator23,
                mainMenu_PlayMenu_IntroSkipPlay,
                toolStripSeparator24,
                mainMenu_PlayMenu_VolumeUp,
                mainMenu_PlayMenu_VolumeDown,
                mainMenu_PlayMenu_VolumeMute});
            mainMenu_PlayMenu.Name = "mainMenu_PlayMenu";
            resources.ApplyResources(mainMenu_PlayMenu, "mainMenu_PlayMenu");
            mainMenu_PlayMenu.DropDownOpening += new EventHandler(mainMenu_PlayMenu_DropDownOpening);
            mainMenu_PlayMenu_Play.Name = "mainMenu_PlayMenu_Play";
            resources.ApplyResources(mainMenu_PlayMenu_Play, "mainMenu_PlayMenu_Play");
            mainMenu_PlayMenu_Play.Click += new EventHandler(mainMenu_PlayMenu_Play_Click);
            mainMenu_PlayMenu_Previous.Name = "mainMenu_PlayMenu_Previous";
            resources.ApplyResources(mainMenu_PlayMenu_Previous, "mainMenu_PlayMenu_Previous");
            mainMenu_PlayMenu_Previous.Click += new EventHandler(mainMenu_PlayMenu_Previou_Click);
            mainMenu_PlayMenu_Next.Name = "mainMenu_PlayMenu_Next";
            resources.ApplyResources(mainMenu_PlayMenu_Next, "mainMenu_PlayMenu_Next");
            mainMenu_PlayMenu_Next.Click += new EventHandler(mainMenu_PlayMenu_Next_Click);
            toolStripSeparator23.Name = "toolStripSeparator23";
            resources.ApplyResources(toolStripSeparator23, "toolStripSeparator23");
            mainMenu_PlayMenu_IntroSkipPlay.Name = "mainMenu_PlayMenu_IntroSkipPlay";
            resources.ApplyResources(mainMenu_PlayMenu_IntroSkipPlay, "mainMenu_PlayMenu_IntroSkipPlay");
            mainMenu_PlayMenu_IntroSkipPlay.Click += new EventHandler(mainMenu_PlayMenu_IntroSkipPlay_Click);
            toolStripSeparator24.Name = "toolStripSeparator24";
            resources.ApplyResources(toolStripSeparator24, "toolStripSeparator24");
            mainMenu_PlayMenu_VolumeUp.Name = "mainMenu_PlayMenu_VolumeUp";
            resources.ApplyResources(mainMenu_PlayMenu_VolumeUp, "mainMenu_PlayMenu_VolumeUp");
            mainMenu_PlayMenu_VolumeUp.Click += new EventHandler(mainMenu_PlayMenu_VolumeUp_Click);
            mainMenu_PlayMenu_VolumeDown.Name = "mainMenu_PlayMenu_VolumeDown";
            resources.ApplyResources(mainMenu_PlayMenu_VolumeDown, "mainMenu_PlayMenu_VolumeDown");
            mainMenu_PlayMenu_VolumeDown.Click += new EventHandler(mainMenu_PlayMenu_VolumeDown_Click);
            mainMenu_PlayMenu_VolumeMute.Name = "mainMenu_PlayMenu_VolumeMute";
            resources.ApplyResources(mainMenu_PlayMenu_VolumeMute, "mainMenu_PlayMenu_VolumeMute");
            mainMenu_PlayMenu_VolumeMute.Click += new EventHandler(mainMenu_PlayMenu_VolumeMute_Click);
            mainMenu_ToolMenu.DropDownItems.AddRange(new ToolStripItem[] {
                mainMenu_ToolMenu_UpdateLibrary,
                toolStripSeparator7,
                mainMenu_ToolMenu_OptionSetting});
            mainMenu_ToolMenu.Name = "mainMenu_ToolMenu";
            resources.ApplyResources(mainMenu_ToolMenu, "mainMenu_ToolMenu");
            mainMenu_ToolMenu.DropDownOpening += new EventHandler(mainMenu_ToolMenu_DropDownOpening);
            mainMenu_ToolMenu_UpdateLibrary.Name = "mainMenu_ToolMenu_UpdateLibrary";
            resources.ApplyResources(mainMenu_ToolMenu_UpdateLibrary, "mainMenu_ToolMenu_UpdateLibrary");
            mainMenu_ToolMenu_UpdateLibrary.Click += new EventHandler(mainMenu_ToolMenu_UpdateLibrary_Click);
            toolStripSeparator7.Name = "toolStripSeparator7";
            resources.ApplyResources(toolStripSeparator7, "toolStripSeparator7");
            mainMenu_ToolMenu_OptionSetting.Name = "mainMenu_ToolMenu_OptionSetting";
            resources.ApplyResources(mainMenu_ToolMenu_OptionSetting, "mainMenu_ToolMenu_OptionSetting");
            mainMenu_ToolMenu_OptionSetting.Click += new EventHandler(mainMenu_ToolMenu_OptionSetting_Click);
            mainMenu_HelpMenu.DropDownItems.AddRange(new ToolStripItem[] {
                mainMenu_HelpMenu_Help,
                toolStripSeparator8,
                mainMenu_HelpMenu_UpdateInfomation,
                toolStripSeparator9,
                mainMenu_HelpMenu_Version});
            mainMenu_HelpMenu.Name = "mainMenu_HelpMenu";
            resources.ApplyResources(mainMenu_HelpMenu, "mainMenu_HelpMenu");
            mainMenu_HelpMenu_Help.Name = "mainMenu_HelpMenu_Help";
            resources.ApplyResources(mainMenu_HelpMenu_Help, "mainMenu_HelpMenu_Help");
            mainMenu_HelpMenu_Help.Click += new EventHandler(mainMenu_HelpMenu_Help_Click);
            toolStripSeparator8.Name = "toolStripSeparator8";
            resources.ApplyResources(toolStripSeparator8, "toolStripSeparator8");
            mainMenu_HelpMenu_UpdateInfomation.Name = "mainMenu_HelpMenu_UpdateInfomation";
            resources.ApplyResources(mainMenu_HelpMenu_UpdateInfomation, "mainMenu_HelpMenu_UpdateInfomation");
            mainMenu_HelpMenu_UpdateInfomation.Click += new EventHandler(mainMenu_HelpMenu_UpdateInfomation_Click);
            toolStripSeparator9.Name = "toolStripSeparator9";
            resources.ApplyResources(toolStripSeparator9, "toolStripSeparator9");
            mainMenu_HelpMenu_Version.Name = "mainMenu_HelpMenu_Version";
            resources.ApplyResources(mainMenu_HelpMenu_Version, "mainMenu_HelpMenu_Version");
            mainMenu_HelpMenu_Version.Click += new EventHandler(mainMenu_HelpMenu_Version_Click);
            // 
            // openFileImportDialog
            // 
            openFileImportDialog.Multiselect = true;
            // 
            // executeProcess
            // 
            executeProcess.StartInfo.Domain = "";
            executeProcess.StartInfo.LoadUserProfile = false;
            executeProcess.StartInfo.Password = null;
            executeProcess.StartInfo.StandardErrorEncoding = null;
            executeProcess.StartInfo.StandardOutputEncoding = null;
            executeProcess.StartInfo.UserName = "";
            executeProcess.SynchronizingObject = this;
            // 
            // dragImageList
            // 
            dragImageList.ColorDepth = ColorDepth.Depth32Bit;
            resources.ApplyResources(dragImageList, "dragImageList");
            dragImageList.TransparentColor = Color.Transparent;
            // 
            // playlistExportFileDialog
            // 
            playlistExportFileDialog.RestoreDirectory = true;
            playlistExportFileDialog.SupportMultiDottedExtensions = true;
            // 
            // toolTipMainFrame
            // 
            toolTipMainFrame.AutoPopDelay = 5000;
            toolTipMainFrame.InitialDelay = 500;
            toolTipMainFrame.ReshowDelay = 100;
            toolTipMainFrame.Popup += new PopupEventHandler(toolTipMainFrame_Popup);
            // 
            // searchBar_SelectItemList
            // 
            searchBar_SelectItemList.AllowClick = true;
            resources.ApplyResources(searchBar_SelectItemList, "searchBar_SelectItemList");
            searchBar_SelectItemList.AutoCheck = true;
            searchBar_SelectItemList.BackColor = Color.Transparent;
            searchBar_SelectItemList.Checked = false;
            searchBar_SelectItemList.CheckedHoverImage = null;
            searchBar_SelectItemList.CheckedInactiveImage = null;
            searchBar_SelectItemList.CheckedNormalImage = null;
            searchBar_SelectItemList.CheckedPressImage = null;
            searchBar_SelectItemList.IconImage = null;
            searchBar_SelectItemList.Name = "searchBar_SelectItemList";
            searchBar_SelectItemList.RegionStyle = IxdavoImageButton.ButtonRegionStyles.Rectangle;
            searchBar_SelectItemList.TabStop = false;
            toolTipMainFrame.SetToolTip(searchBar_SelectItemList, resources.GetString("searchBar_SelectItemList.ToolTip"));
            searchBar_SelectItemList.TwoState = false;
            searchBar_SelectItemList.UncheckedHoverImage = (Image)resources.GetObject("searchBar_SelectItemList.UncheckedHoverImage");
            searchBar_SelectItemList.UncheckedInactiveImage = (Image)resources.GetObject("searchBar_SelectItemList.UncheckedInactiveImage");
            searchBar_SelectItemList.UncheckedNormalImage = (Image)resources.GetObject("searchBar_SelectItemList.UncheckedNormalImage");
            searchBar_SelectItemList.UncheckedPressImage = (Image)resources.GetObject("searchBar_SelectItemList.UncheckedPressImage");
            searchBar_SelectItemList.MouseDown += new MouseEventHandler(searchBar_SelectItemList_MouseDown);
            // 
            // searchBar_SearchFavoriteButton
            // 
            searchBar_SearchFavoriteButton.BackColor = Color.White;
            searchBar_SearchFavoriteButton.DrawClearButton = false;
            resources.ApplyResources(searchBar_SearchFavoriteButton, "searchBar_SearchFavoriteButton");
            searchBar_SearchFavoriteButton.Name = "searchBar_SearchFavoriteButton";
            searchBar_SearchFavoriteButton.NumberOfStars = 5;
            searchBar_SearchFavoriteButton.SelectedStars = 0;
            searchBar_SearchFavoriteButton.TabStop = false;
            toolTipMainFrame.SetToolTip(searchBar_SearchFavoriteButton, resources.GetString("searchBar_SearchFavoriteButton.ToolTip"));
            // 
            // searchBar_SearchText
            // 
            resources.ApplyResources(searchBar_SearchText, "searchBar_SearchText");
            searchBar_SearchText.BorderStyle = BorderStyle.None;
            searchBar_SearchText.ControlEnabled = true;
            searchBar_SearchText.ForeColor = Color.Black;
            searchBar_SearchText.Name = "searchBar_SearchText";
            toolTipMainFrame.SetToolTip(searchBar_SearchText, resources.GetString("searchBar_SearchText.ToolTip"));
            searchBar_SearchText.TextChanged += new EventHandler(searchBar_SearchText_TextChanged);
            // 
            // searchBar_SelectedItemIcon
            // 
            resources.ApplyResources(searchBar_SelectedItemIcon, "searchBar_SelectedItemIcon");
            searchBar_SelectedItemIcon.Image = (Image)resources.GetObject("searchBar_SelectedItemIcon.Image");
            searchBar_SelectedItemIcon.Name = "searchBar_SelectedItemIcon";
            searchBar_SelectedItemIcon.TabStop = false;
            toolTipMainFrame.SetToolTip(searchBar_SelectedItemIcon, resources.GetString("searchBar_SelectedItemIcon.ToolTip"));
            // 
            // buttonShowSong
            // 
            buttonShowSong.AllowClick = true;
            resources.ApplyResources(buttonShowSong, "buttonShowSong");
            buttonShowSong.AutoCheck = true;
            buttonShowSong.BackColor = Color.Transparent;
            buttonShowSong.Checked = false;
            buttonShowSong.CheckedHoverImage = null;
            buttonShowSong.CheckedInactiveImage = null;
            buttonShowSong.CheckedNormalImage = null;
            buttonShowSong.CheckedPressImage = null;
            buttonShowSong.IconImage = null;
            buttonShowSong.MinimumSize = new Size(10, 10);
            buttonShowSong.Name = "buttonShowSong";
            buttonShowSong.RegionStyle = IxdavoImageButton.ButtonRegionStyles.Ellipse;
            buttonShowSong.TabStop = false;
            toolTipMainFrame.SetToolTip(buttonShowSong, resources.GetString("buttonShowSong.ToolTip"));
            buttonShowSong.TwoState = false;
            buttonShowSong.UncheckedHoverImage = (Image)resources.GetObject("buttonShowSong.UncheckedHoverImage");
            buttonShowSong.UncheckedInactiveImage = (Image)resources.GetObject("buttonShowSong.UncheckedInactiveImage");
            buttonShowSong.UncheckedNormalImage = (Image)resources.GetObject("buttonShowSong.UncheckedNormalImage");
            buttonShowSong.UncheckedPressImage = (Image)resources.GetObject("buttonShowSong.UncheckedPressImage");
            buttonShowSong.Click += new EventHandler(buttonShowSong_Click);
            // 
            // playerPanel_ButtonPlayPause
            // 
            playerPanel_ButtonPlayPause.AllowClick = true;
            playerPanel_ButtonPlayPause.AutoCheck = false;
            playerPanel_ButtonPlayPause.BackColor = Color.Transparent;
            playerPanel_ButtonPlayPause.Checked = false;
            playerPanel_ButtonPlayPause.CheckedHoverImage = (Image)resources.GetObject("playerPanel_ButtonPlayPause.CheckedHoverImage");
            playerPanel_ButtonPlayPause.CheckedInactiveImage = (Image)resources.GetObject("playerPanel_ButtonPlayPause.CheckedInactiveImage");
            playerPanel_ButtonPlayPause.CheckedNormalImage = (Image)resources.GetObject("playerPanel_ButtonPlayPause.CheckedNormalImage");
            playerPanel_ButtonPlayPause.CheckedPressImage = (Image)resources.GetObject("playerPanel_ButtonPlayPause.CheckedPressImage");
            playerPanel_ButtonPlayPause.IconImage = null;
            resources.ApplyResources(playerPanel_ButtonPlayPause, "playerPanel_ButtonPlayPause");
            playerPanel_ButtonPlayPause.Name = "playerPanel_ButtonPlayPause";
            playerPanel_ButtonPlayPause.RegionStyle = IxdavoImageButton.ButtonRegionStyles.Ellipse;
            playerPanel_ButtonPlayPause.TabStop = false;
            toolTipMainFrame.SetToolTip(playerPanel_ButtonPlayPause, resources.GetString("playerPanel_ButtonPlayPause.ToolTip"));
            playerPanel_ButtonPlayPause.TwoState = true;
            playerPanel_ButtonPlayPause.UncheckedHoverImage = (Image)resources.GetObject("playerPanel_ButtonPlayPause.UncheckedHoverImage");
            playerPanel_ButtonPlayPause.UncheckedInactiveImage = (Image)resources.GetObject("playerPanel_ButtonPlayPause.UncheckedInactiveImage");
            playerPanel_ButtonPlayPause.UncheckedNormalImage = (Image)resources.GetObject("playerPanel_ButtonPlayPause.UncheckedNormalImage");
            playerPanel_ButtonPlayPause.UncheckedPressImage = (Image)resources.GetObject("playerPanel_ButtonPlayPause.UncheckedPressImage");
            playerPanel_ButtonPlayPause.MouseUp += new MouseEventHandler(playerPanel_ButtonPlayPause_MouseUp);
            // 
            // playerPanel_ButtonForward
            // 
            playerPanel_ButtonForward.AllowClick = true;
            playerPanel_ButtonForward.AutoCheck = true;
            playerPanel_ButtonForward.BackColor = Color.Transparent;
            playerPanel_ButtonForward.Checked = false;
            playerPanel_ButtonForward.CheckedHoverImage = null;
            playerPanel_ButtonForward.CheckedInactiveImage = null;
            playerPanel_ButtonForward.CheckedNormalImage = null;
            playerPanel_ButtonForward.CheckedPressImage = null;
            playerPanel_ButtonForward.IconImage = null;
            resources.ApplyResources(playerPanel_ButtonForward, "playerPanel_ButtonForward");
            playerPanel_ButtonForward.MinimumSize = new Size(10, 10);
            playerPanel_ButtonForward.Name = "playerPanel_ButtonForward";
            playerPanel_ButtonForward.RegionStyle = IxdavoImageButton.ButtonRegionStyles.Ellipse;
            playerPanel_ButtonForward.TabStop = false;
            toolTipMainFrame.SetToolTip(playerPanel_ButtonForward, resources.GetString("playerPanel_ButtonForward.ToolTip"));
            playerPanel_ButtonForward.TwoState = false;
            playerPanel_ButtonForward.UncheckedHoverImage = (Image)resources.GetObject("playerPanel_ButtonForward.UncheckedHoverImage");
            playerPanel_ButtonForward.UncheckedInactiveImage = (Image)resources.GetObject("playerPanel_ButtonForward.UncheckedInactiveImage");
            playerPanel_ButtonForward.UncheckedNormalImage = (Image)resources.GetObject("playerPanel_ButtonForward.UncheckedNormalImage");
            playerPanel_ButtonForward.UncheckedPressImage = (Image)resources.GetObject("playerPanel_ButtonForward.UncheckedPressImage");
            playerPanel_ButtonForward.Click += new EventHandler(playerPanel_ButtonForward_Click);
            // 
            // playerPanel_ButtonBackward
            // 
            playerPanel_ButtonBackward.AllowClick = true;
            playerPanel_ButtonBackward.AutoCheck = true;
            playerPanel_ButtonBackward.BackColor = Color.Transparent;
            playerPanel_ButtonBackward.Checked = false;
            playerPanel_ButtonBackward.CheckedHoverImage = null;
            playerPanel_ButtonBackward.CheckedInactiveImage = null;
            playerPanel_ButtonBackward.CheckedNormalImage = null;
            playerPanel_ButtonBackward.CheckedPressImage = null;
            playerPanel_ButtonBackward.IconImage = null;
            resources.ApplyResources(playerPanel_ButtonBackward, "playerPanel_ButtonBackward");
            playerPanel_ButtonBackward.MinimumSize = new Size(10, 10);
            playerPanel_ButtonBackward.Name = "playerPanel_ButtonBackward";
            playerPanel_ButtonBackward.RegionStyle = IxdavoImageButton.ButtonRegionStyles.Ellipse;
            playerPanel_ButtonBackward.TabStop = false;
            toolTipMainFrame.SetToolTip(playerPanel_ButtonBackward, resources.GetString("playerPanel_ButtonBackward.ToolTip"));
            playerPanel_ButtonBackward.TwoState = false;
            playerPanel_ButtonBackward.UncheckedHoverImage = (Image)resources.GetObject("playerPanel_ButtonBackward.UncheckedHoverImage");
            playerPanel_ButtonBackward.UncheckedInactiveImage = (Image)resources.GetObject("playerPanel_ButtonBackward.UncheckedInactiveImage");
            playerPanel_ButtonBackward.UncheckedNormalImage = (Image)resources.GetObject("playerPanel_ButtonBackward.UncheckedNormalImage");
            playerPanel_ButtonBackward.UncheckedPressImage = (Image)resources.GetObject("playerPanel_ButtonBackward.UncheckedPressImage");
            playerPanel_ButtonBackward.Click += new EventHandler(playerPanel_ButtonBackward_Click);
            // 
            // playerPanel_ButtonZapPlaybackChange
            // 
            playerPanel_ButtonZapPlaybackChange.AllowClick = true;
            playerPanel_ButtonZapPlaybackChange.AutoCheck = true;
            playerPanel_ButtonZapPlaybackChange.BackColor = Color.Transparent;
            playerPanel_ButtonZapPlaybackChange.Checked = false;
            playerPanel_ButtonZapPlaybackChange.CheckedHoverImage = (Image)resources.GetObject("playerPanel_ButtonZapPlaybackChange.CheckedHoverImage");
            playerPanel_ButtonZapPlaybackChange.CheckedInactiveImage = (Image)resources.GetObject("playerPanel_ButtonZapPlaybackChange.CheckedInactiveImage");
            playerPanel_ButtonZapPlaybackChange.CheckedNormalImage = (Image)resources.GetObject("playerPanel_ButtonZapPlaybackChange.CheckedNormalImage");
            playerPanel_ButtonZapPlaybackChange.CheckedPressImage = (Image)resources.GetObject("playerPanel_ButtonZapPlaybackChange.CheckedPressImage");
            playerPanel_ButtonZapPlaybackChange.IconImage = null;
            resources.ApplyResources(playerPanel_ButtonZapPlaybackChange, "playerPanel_ButtonZapPlaybackChange");
            playerPanel_ButtonZapPlaybackChange.Name = "playerPanel_ButtonZapPlaybackChange";
            playerPanel_ButtonZapPlaybackChange.RegionStyle = IxdavoImageButton.ButtonRegionStyles.Ellipse;
            playerPanel_ButtonZapPlaybackChange.TabStop = false;
            toolTipMainFrame.SetToolTip(playerPanel_ButtonZapPlaybackChange, resources.GetString("playerPanel_ButtonZapPlaybackChange.ToolTip"));
            playerPanel_ButtonZapPlaybackChange.TwoState = true;
            playerPanel_ButtonZapPlaybackChange.UncheckedHoverImage = (Image)resources.GetObject("playerPanel_ButtonZapPlaybackChange.UncheckedHoverImage");
            playerPanel_ButtonZapPlaybackChange.UncheckedInactiveImage = (Image)resources.GetObject("playerPanel_ButtonZapPlaybackChange.UncheckedInactiveImage");
            playerPanel_ButtonZapPlaybackChange.UncheckedNormalImage = (Image)resources.GetObject("playerPanel_ButtonZapPlaybackChange.UncheckedNormalImage");
            playerPanel_ButtonZapPlaybackChange.UncheckedPressImage = (Image)resources.GetObject("playerPanel_ButtonZapPlaybackChange.UncheckedPressImage");
            playerPanel_ButtonZapPlaybackChange.CheckedChange += new IxdavoImageButton.CheckedChangeEventHandler(playerPanel_ButtonZapPlaybackChange_CheckedChange);
            // 
            // syncExcuteButton
            // 
            syncExcuteButton.AnimationIntervalTime = 100;
            syncExcuteButton.BackColor = Color.Transparent;
            syncExcuteButton.ButtonAnimationImage01 = (Image)resources.GetObject("syncExcuteButton.ButtonAnimationImage01");
            syncExcuteButton.ButtonAnimationImage02 = (Image)resources.GetObject("syncExcuteButton.ButtonAnimationImage02");
            syncExcuteButton.ButtonAnimationImage03 = (Image)resources.GetObject("syncExcuteButton.ButtonAnimationImage03");
            syncExcuteButton.ButtonAnimationImage04 = (Image)resources.GetObject("syncExcuteButton.ButtonAnimationImage04");
            syncExcuteButton.ButtonAnimationImage05 = (Image)resources.GetObject("syncExcuteButton.ButtonAnimationImage05");
            syncExcuteButton.ButtonAnimationImage06 = (Image)resources.GetObject("syncExcuteButton.ButtonAnimationImage06");
            syncExcuteButton.ButtonAnimationImage07 = (Image)resources.GetObject("syncExcuteButton.ButtonAnimationImage07");
            syncExcuteButton.ButtonAnimationImage08 = (Image)resources.GetObject("syncExcuteButton.ButtonAnimationImage08");
            syncExcuteButton.ButtonAnimationImage09 = (Image)resources.GetObject("syncExcuteButton.ButtonAnimationImage09");
            syncExcuteButton.ButtonAnimationImage10 = (Image)resources.GetObject("syncExcuteButton.ButtonAnimationImage10");
            syncExcuteButton.ButtonAnimationImage11 = (Image)resources.GetObject("syncExcuteButton.ButtonAnimationImage11");
            syncExcuteButton.ButtonAnimationImage12 = (Image)resources.GetObject("syncExcuteButton.ButtonAnimationImage12");
            syncExcuteButton.ButtonHoverImage = (Image)resources.GetObject("syncExcuteButton.ButtonHoverImage");
            syncExcuteButton.ButtonInactiveImage = (Image)resources.GetObject("syncExcuteButton.ButtonInactiveImage");
            syncExcuteButton.ButtonNormalImage = (Image)resources.GetObject("syncExcuteButton.ButtonNormalImage");
            syncExcuteButton.ButtonPressedImage = (Image)resources.GetObject("syncExcuteButton.ButtonPressedImage");
            resources.ApplyResources(syncExcuteButton, "syncExcuteButton");
            syncExcuteButton.MinimumSize = new Size(10, 10);
            syncExcuteButton.Name = "syncExcuteButton";
            syncExcuteButton.Percentage = 0;
            syncExcuteButton.ProgressImage01 = (Image)resources.GetObject("syncExcuteButton.ProgressImage01");
            syncExcuteButton.ProgressImage02 = (Image)resources.GetObject("syncExcuteButton.ProgressImage02");
            syncExcuteButton.ProgressImage03 = (Image)resources.GetObject("syncExcuteButton.ProgressImage03");
            syncExcuteButton.ProgressImage04 = (Image)resources.GetObject("syncExcuteButton.ProgressImage04");
            syncExcuteButton.ProgressImage05 = (Image)resources.GetObject("syncExcuteButton.ProgressImage05");
            syncExcuteButton.ProgressImage06 = (Image)resources.GetObject("syncExcuteButton.ProgressImage06");
            syncExcuteButton.ProgressImage07 = (Image)resources.GetObject("syncExcuteButton.ProgressImage07");
            syncExcuteButton.ProgressImage08 = (Image)resources.GetObject("syncExcuteButton.ProgressImage08");
            syncExcuteButton.ProgressImage09 = (Image)resources.GetObject("syncExcuteButton.ProgressImage09");
            syncExcuteButton.ProgressImage10 = (Image)resources.GetObject("syncExcuteButton.ProgressImage10");
            syncExcuteButton.TabStop = false;
            toolTipMainFrame.SetToolTip(syncExcuteButton, resources.GetString("syncExcuteButton.ToolTip"));
            // 
            // buttonLassoBackAnalysis
            // 
            resources.ApplyResources(buttonLassoBackAnalysis, "buttonLassoBackAnalysis");
            buttonLassoBackAnalysis.BackColor = Color.Black;
            buttonLassoBackAnalysis.IconImageList = imgaeList_LassoBackAnalysis;
            buttonLassoBackAnalysis.ImageButtonDisabled = (Image)resources.GetObject("buttonLassoBackAnalysis.ImageButtonDisabled");
            buttonLassoBackAnalysis.ImageButtonHover = (Image)resources.GetObject("buttonLassoBackAnalysis.ImageButtonHover");
            buttonLassoBackAnalysis.ImageButtonNormal = (Image)resources.GetObject("buttonLassoBackAnalysis.ImageButtonNormal");
            buttonLassoBackAnalysis.ImageButtonPressed = (Image)resources.GetObject("buttonLassoBackAnalysis.ImageButtonPressed");
            buttonLassoBackAnalysis.MaximumSize = new Size(30, 20);
            buttonLassoBackAnalysis.MinimumSize = new Size(30, 20);
            buttonLassoBackAnalysis.Name = "buttonLassoBackAnalysis";
            buttonLassoBackAnalysis.TabStop = false;
            toolTipMainFrame.SetToolTip(buttonLassoBackAnalysis, resources.GetString("buttonLassoBackAnalysis.ToolTip"));
            buttonLassoBackAnalysis.Click += new EventHandler(buttonLassoBackAnalysis_Click);
            // 
            // imgaeList_LassoBackAnalysis
            // 
            imgaeList_LassoBackAnalysis.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeList_LassoBackAnalysis.Items"));
            imgaeList_LassoBackAnalysis.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeList_LassoBackAnalysis.Items1"));
            imgaeList_LassoBackAnalysis.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeList_LassoBackAnalysis.Items2"));
            imgaeList_LassoBackAnalysis.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeList_LassoBackAnalysis.Items3"));
            imgaeList_LassoBackAnalysis.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeList_LassoBackAnalysis.Items4"));
            imgaeList_LassoBackAnalysis.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeList_LassoBackAnalysis.Items5"));
            imgaeList_LassoBackAnalysis.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeList_LassoBackAnalysis.Items6"));
            imgaeList_LassoBackAnalysis.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeList_LassoBackAnalysis.Items7"));
            imgaeList_LassoBackAnalysis.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeList_LassoBackAnalysis.Items8"));
            imgaeList_LassoBackAnalysis.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeList_LassoBackAnalysis.Items9"));
            // 
            // toolBar
            // 
            toolBar.BackColor = Color.Transparent;
            resources.ApplyResources(toolBar, "toolBar");
            toolBar.GripStyle = ToolStripGripStyle.Hidden;
            toolBar.Items.AddRange(new ToolStripItem[] {
                toolBar_FileImport,
                toolBar_FolderImport,
                toolBar_NewPlaylist,
                toolBar_AutoPlaylist,
                toolBar_Property,
                toolBar_LibraryUpdate,
                toolBar_OptionSetting,
                toolBar_Help});
            toolBar.Name = "toolBar";
            toolBar_FileImport.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolBar_FileImport.HoverButtonImage = (Image)resources.GetObject("toolBar_FileImport.HoverButtonImage");
            resources.ApplyResources(toolBar_FileImport, "toolBar_FileImport");
            toolBar_FileImport.InactiveButtonImage = (Image)resources.GetObject("toolBar_FileImport.InactiveButtonImage");
            toolBar_FileImport.Name = "toolBar_FileImport";
            toolBar_FileImport.NormalButtonImage = (Image)resources.GetObject("toolBar_FileImport.NormalButtonImage");
            toolBar_FileImport.Padding = new Padding(1, 0, 1, 0);
            toolBar_FileImport.PressedButtonImage = (Image)resources.GetObject("toolBar_FileImport.PressedButtonImage");
            toolBar_FileImport.Click += new EventHandler(mainMenu_FileMenu_FileImport_Click);
            toolBar_FolderImport.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolBar_FolderImport.HoverButtonImage = (Image)resources.GetObject("toolBar_FolderImport.HoverButtonImage");
            resources.ApplyResources(toolBar_FolderImport, "toolBar_FolderImport");
            toolBar_FolderImport.InactiveButtonImage = (Image)resources.GetObject("toolBar_FolderImport.InactiveButtonImage");
            toolBar_FolderImport.Margin = new Padding(5, 1, 0, 2);
            toolBar_FolderImport.Name = "toolBar_FolderImport";
            toolBar_FolderImport.NormalButtonImage = (Image)resources.GetObject("toolBar_FolderImport.NormalButtonImage");
            toolBar_FolderImport.Padding = new Padding(1, 0, 1, 0);
            toolBar_FolderImport.PressedButtonImage = (Image)resources.GetObject("toolBar_FolderImport.PressedButtonImage");
            toolBar_FolderImport.Click += new EventHandler(mainMenu_FileMenu_FolderImport_Click);
            toolBar_NewPlaylist.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolBar_NewPlaylist.HoverButtonImage = (Image)resources.GetObject("toolBar_NewPlaylist.HoverButtonImage");
            resources.ApplyResources(toolBar_NewPlaylist, "toolBar_NewPlaylist");
            toolBar_NewPlaylist.InactiveButtonImage = (Image)resources.GetObject("toolBar_NewPlaylist.InactiveButtonImage");
            toolBar_NewPlaylist.Margin = new Padding(2, 1, 0, 2);
            toolBar_NewPlaylist.Name = "toolBar_NewPlaylist";
            toolBar_NewPlaylist.NormalButtonImage = (Image)resources.GetObject("toolBar_NewPlaylist.NormalButtonImage");
            toolBar_NewPlaylist.Padding = new Padding(1, 0, 1, 0);
            toolBar_NewPlaylist.PressedButtonImage = (Image)resources.GetObject("toolBar_NewPlaylist.PressedButtonImage");
            toolBar_NewPlaylist.Click += new EventHandler(mainMenu_FileMenu_NewPlaylist_Click);
            toolBar_AutoPlaylist.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolBar_AutoPlaylist.HoverButtonImage = (Image)resources.GetObject("toolBar_AutoPlaylist.HoverButtonImage");
            resources.ApplyResources(toolBar_AutoPlaylist, "toolBar_AutoPlaylist");
            toolBar_AutoPlaylist.InactiveButtonImage = (Image)resources.GetObject("toolBar_AutoPlaylist.InactiveButtonImage");
            toolBar_AutoPlaylist.Margin = new Padding(2, 1, 0, 2);
            toolBar_AutoPlaylist.Name = "toolBar_AutoPlaylist";
            toolBar_AutoPlaylist.NormalButtonImage = (Image)resources.GetObject("toolBar_AutoPlaylist.NormalButtonImage");
            toolBar_AutoPlaylist.Padding = new Padding(1, 0, 1, 0);
            toolBar_AutoPlaylist.PressedButtonImage = (Image)resources.GetObject("toolBar_AutoPlaylist.PressedButtonImage");
            toolBar_AutoPlaylist.Click += new EventHandler(mainMenu_FileMenu_AutoPlaylist_Click);
            toolBar_Property.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolBar_Property.HoverButtonImage = (Image)resources.GetObject("toolBar_Property.HoverButtonImage");
            resources.ApplyResources(toolBar_Property, "toolBar_Property");
            toolBar_Property.InactiveButtonImage = (Image)resources.GetObject("toolBar_Property.InactiveButtonImage");
            toolBar_Property.Margin = new Padding(2, 1, 0, 2);
            toolBar_Property.Name = "toolBar_Property";
            toolBar_Property.NormalButtonImage = (Image)resources.GetObject("toolBar_Property.NormalButtonImage");
            toolBar_Property.Padding = new Padding(1, 0, 1, 0);
            toolBar_Property.PressedButtonImage = (Image)resources.GetObject("toolBar_Property.PressedButtonImage");
            toolBar_Property.Click += new EventHandler(mainMenu_EditMenu_Property_Click);
            toolBar_LibraryUpdate.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolBar_LibraryUpdate.HoverButtonImage = (Image)resources.GetObject("toolBar_LibraryUpdate.HoverButtonImage");
            resources.ApplyResources(toolBar_LibraryUpdate, "toolBar_LibraryUpdate");
            toolBar_LibraryUpdate.InactiveButtonImage = (Image)resources.GetObject("toolBar_LibraryUpdate.InactiveButtonImage");
            toolBar_LibraryUpdate.Margin = new Padding(2, 1, 0, 2);
            toolBar_LibraryUpdate.Name = "toolBar_LibraryUpdate";
            toolBar_LibraryUpdate.NormalButtonImage = (Image)resources.GetObject("toolBar_LibraryUpdate.NormalButtonImage");
            toolBar_LibraryUpdate.Padding = new Padding(1, 0, 1, 0);
            toolBar_LibraryUpdate.PressedButtonImage = (Image)resources.GetObject("toolBar_LibraryUpdate.PressedButtonImage");
            toolBar_LibraryUpdate.Click += new EventHandler(mainMenu_ToolMenu_UpdateLibrary_Click);
            toolBar_OptionSetting.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolBar_OptionSetting.HoverButtonImage = (Image)resources.GetObject("toolBar_OptionSetting.HoverButtonImage");
            resources.ApplyResources(toolBar_OptionSetting, "toolBar_OptionSetting");
            toolBar_OptionSetting.InactiveButtonImage = (Image)resources.GetObject("toolBar_OptionSetting.InactiveButtonImage");
            toolBar_OptionSetting.Margin = new Padding(8, 1, 0, 2);
            toolBar_OptionSetting.Name = "toolBar_OptionSetting";
            toolBar_OptionSetting.NormalButtonImage = (Image)resources.GetObject("toolBar_OptionSetting.NormalButtonImage");
            toolBar_OptionSetting.PressedButtonImage = (Image)resources.GetObject("toolBar_OptionSetting.PressedButtonImage");
            toolBar_OptionSetting.Click += new EventHandler(mainMenu_ToolMenu_OptionSetting_Click);
            toolBar_Help.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolBar_Help.HoverButtonImage = (Image)resources.GetObject("toolBar_Help.HoverButtonImage");
            resources.ApplyResources(toolBar_Help, "toolBar_Help");
            toolBar_Help.InactiveButtonImage = (Image)resources.GetObject("toolBar_Help.InactiveButtonImage");
            toolBar_Help.Name = "toolBar_Help";
            toolBar_Help.NormalButtonImage = (Image)resources.GetObject("toolBar_Help.NormalButtonImage");
            toolBar_Help.PressedButtonImage = (Image)resources.GetObject("toolBar_Help.PressedButtonImage");
            toolBar_Help.Click += new EventHandler(mainMenu_HelpMenu_Help_Click);
            // 
            // contextMenu_IntroSkipTime
            // 
            contextMenu_IntroSkipTime.Items.AddRange(new ToolStripItem[] {
                contextMenu_IntroSkipTime_Undo});
            contextMenu_IntroSkipTime.Name = "contextMenu_IntroSkipTime";
            resources.ApplyResources(contextMenu_IntroSkipTime, "contextMenu_IntroSkipTime");
            contextMenu_IntroSkipTime.Opening += new CancelEventHandler(contextMenu_IntroSkipTime_Opening);
            contextMenu_IntroSkipTime_Undo.Name = "contextMenu_IntroSkipTime_Undo";
            resources.ApplyResources(contextMenu_IntroSkipTime_Undo, "contextMenu_IntroSkipTime_Undo");
            contextMenu_IntroSkipTime_Undo.Click += new EventHandler(contextMenu_IntroSkipTime_Undo_Click);
            // 
            // panelUpper
            // 
            resources.ApplyResources(panelUpper, "panelUpper");
            panelUpper.Controls.Add(playerButtonPanel);
            panelUpper.Controls.Add(ixdavoPlayerPanel);
            panelUpper.Name = "panelUpper";
            // 
            // playerButtonPanel
            // 
            playerButtonPanel.BackColor = Color.Transparent;
            resources.ApplyResources(playerButtonPanel, "playerButtonPanel");
            playerButtonPanel.BavelWidth = 0;
            playerButtonPanel.BorderLineColorEnd = Color.Black;
            playerButtonPanel.BorderLineColorShadow = Color.Black;
            playerButtonPanel.BorderLineColorStart = Color.FromArgb(238, 238, 238);
            playerButtonPanel.BorderWidth = 1;
            playerButtonPanel.Controls.Add(buttonShowSong);
            playerButtonPanel.Controls.Add(playerPanel_ButtonZapPlaybackChange);
            playerButtonPanel.Controls.Add(playerPanel_Volume);
            playerButtonPanel.Controls.Add(playerPanel_ButtonBackward);
            playerButtonPanel.Controls.Add(playerPanel_ButtonForward);
            playerButtonPanel.Controls.Add(playerPanel_ButtonPlayPause);
            playerButtonPanel.InsideColorEnd = Color.FromArgb(63, 94, 115);
            playerButtonPanel.InsideColorStart = Color.FromArgb(67, 74, 84);
            playerButtonPanel.MinimumSize = new Size(196, 88);
            playerButtonPanel.Name = "playerButtonPanel";
            playerButtonPanel.TabStop = false;
            // 
            // playerPanel_Volume
            // 
            playerPanel_Volume.BackColor = Color.Transparent;
            resources.ApplyResources(playerPanel_Volume, "playerPanel_Volume");
            playerPanel_Volume.HoverVolumeKnobImage = (Image)resources.GetObject("playerPanel_Volume.HoverVolumeKnobImage");
            playerPanel_Volume.InactiveVolumeKnobImage = (Image)resources.GetObject("playerPanel_Volume.InactiveVolumeKnobImage");
            playerPanel_Volume.LeftSpeakerIconWidth = 6;
            playerPanel_Volume.MaxVolumeValue = 100;
            playerPanel_Volume.MinimumSize = new Size(134, 0);
            playerPanel_Volume.MinVolumeValue = 0;
            playerPanel_Volume.Name = "playerPanel_Volume";
            playerPanel_Volume.NormalVolumeKnobImage = (Image)resources.GetObject("playerPanel_Volume.NormalVolumeKnobImage");
            playerPanel_Volume.NowVolumeValue = 0;
            playerPanel_Volume.PressedVolumeKnobImage = (Image)resources.GetObject("playerPanel_Volume.PressedVolumeKnobImage");
            playerPanel_Volume.RightSpeakerIconWidth = 15;
            playerPanel_Volume.TabStop = false;
            playerPanel_Volume.VolumeBarEndX = 143;
            playerPanel_Volume.VolumeBarImage = (Image)resources.GetObject("playerPanel_Volume.VolumeBarImage");
            playerPanel_Volume.VolumeBarMuteImage = (Image)resources.GetObject("playerPanel_Volume.VolumeBarMuteImage");
            playerPanel_Volume.VolumeBarStartX = 10;
            playerPanel_Volume.VolumeControlToolTipText = null;
            playerPanel_Volume.VolumeMute = false;
            playerPanel_Volume.OnVolumeChanged += new IxdavoVolume.VolumeChangedEventHandler(playerPanel_Volume_OnVolumeChanged);
            playerPanel_Volume.MuteChanged += new IxdavoVolume.VolumeMuteChangedEventhandler(playerPanel_Volume_MuteChanged);
            // 
            // ixdavoPlayerPanel
            // 
            resources.ApplyResources(ixdavoPlayerPanel, "ixdavoPlayerPanel");
            ixdavoPlayerPanel.BackColor = Color.Transparent;
            ixdavoPlayerPanel.BavelWidth = 0;
            ixdavoPlayerPanel.BorderLineColorEnd = Color.Black;
            ixdavoPlayerPanel.BorderLineColorShadow = Color.Black;
            ixdavoPlayerPanel.BorderLineColorStart = Color.FromArgb(238, 238, 238);
            ixdavoPlayerPanel.BorderWidth = 1;
            ixdavoPlayerPanel.Controls.Add(playerPanel_TimeBar);
            ixdavoPlayerPanel.Controls.Add(playerPanel_TrackName);
            ixdavoPlayerPanel.Controls.Add(playerPanel_ArtistName);
            ixdavoPlayerPanel.Controls.Add(playerPanel_AlbumArt);
            ixdavoPlayerPanel.InsideColorEnd = Color.FromArgb(63, 94, 115);
            ixdavoPlayerPanel.InsideColorStart = Color.FromArgb(67, 74, 84);
            ixdavoPlayerPanel.MinimumSize = new Size(200, 88);
            ixdavoPlayerPanel.Name = "ixdavoPlayerPanel";
            ixdavoPlayerPanel.TabStop = false;
            // 
            // playerPanel_TimeBar
            // 
            playerPanel_TimeBar.AllowClimaxChange = true;
            resources.ApplyResources(playerPanel_TimeBar, "playerPanel_TimeBar");
            playerPanel_TimeBar.ClimaxPlaying = false;
            playerPanel_TimeBar.ClimaxPlayingProgressButtonImage = (Image)resources.GetObject("playerPanel_TimeBar.ClimaxPlayingProgressButtonImage");
            playerPanel_TimeBar.ClimaxPointImage = (Image)resources.GetObject("playerPanel_TimeBar.ClimaxPointImage");
            playerPanel_TimeBar.ClimaxPointOrgPosImage = (Image)resources.GetObject("playerPanel_TimeBar.ClimaxPointOrgPosImage");
            playerPanel_TimeBar.ClimaxTimeColorEnd = Color.FromArgb(66, 41, 69);
            playerPanel_TimeBar.ClimaxTimeColorMid = Color.FromArgb(207, 34, 111);
            playerPanel_TimeBar.ClimaxTimeColorStart = Color.FromArgb(69, 49, 79);
            playerPanel_TimeBar.ColonImage = (Image)resources.GetObject("playerPanel_TimeBar.ColonImage");
            playerPanel_TimeBar.ContextMenuClimax = contextMenu_ClimaxTime;
            playerPanel_TimeBar.ContextMenuIntroSkipTime = contextMenu_IntroSkipTime;
            playerPanel_TimeBar.HoverProgressButtonImage = (Image)resources.GetObject("playerPanel_TimeBar.HoverProgressButtonImage");
            playerPanel_TimeBar.InactiveProgressButtonImage = (Image)resources.GetObject("playerPanel_TimeBar.InactiveProgressButtonImage");
            playerPanel_TimeBar.IsToolTipValid = false;
            playerPanel_TimeBar.MaximumIntroSkipPlaybackTime = 0;
            playerPanel_TimeBar.MinimumIntroSkipPlaybackTime = 0;
            playerPanel_TimeBar.Name = "playerPanel_TimeBar";
            playerPanel_TimeBar.NormalProgressButtonImage = (Image)resources.GetObject("playerPanel_TimeBar.NormalProgressButtonImage");
            playerPanel_TimeBar.Number0Image = (Image)resources.GetObject("playerPanel_TimeBar.Number0Image");
            playerPanel_TimeBar.Number1Image = (Image)resources.GetObject("playerPanel_TimeBar.Number1Image");
            playerPanel_TimeBar.Number2Image = (Image)resources.GetObject("playerPanel_TimeBar.Number2Image");
            playerPanel_TimeBar.Number3Image = (Image)resources.GetObject("playerPanel_TimeBar.Number3Image");
            playerPanel_TimeBar.Number4Image = (Image)resources.GetObject("playerPanel_TimeBar.Number4Image");
            playerPanel_TimeBar.Number5Image = (Image)resources.GetObject("playerPanel_TimeBar.Number5Image");
            playerPanel_TimeBar.Number6Image = (Image)resources.GetObject("playerPanel_TimeBar.Number6Image");
            playerPanel_TimeBar.Number7Image = (Image)resources.GetObject("playerPanel_TimeBar.Number7Image");
            playerPanel_TimeBar.Number8Image = (Image)resources.GetObject("playerPanel_TimeBar.Number8Image");
            playerPanel_TimeBar.Number9Image = (Image)resources.GetObject("playerPanel_TimeBar.Number9Image");
            playerPanel_TimeBar.PressedProgressButtonImage = (Image)resources.GetObject("playerPanel_TimeBar.PressedProgressButtonImage");
            playerPanel_TimeBar.ProgressTimeBarColor = Color.FromArgb(150, 184, 207);
            playerPanel_TimeBar.TabStop = false;
            playerPanel_TimeBar.TimeBarLeftImage = (Image)resources.GetObject("playerPanel_TimeBar.TimeBarLeftImage");
            playerPanel_TimeBar.TimeBarMidImage = (Image)resources.GetObject("playerPanel_TimeBar.TimeBarMidImage");
            playerPanel_TimeBar.TimeBarRightImage = (Image)resources.GetObject("playerPanel_TimeBar.TimeBarRightImage");
            playerPanel_TimeBar.TimeChangingClimax = -1;
            playerPanel_TimeBar.TimeChangingClimaxPalyback = -1;
            playerPanel_TimeBar.TimeClimax = -1;
            playerPanel_TimeBar.TimeClimaxPalyback = -1;
            playerPanel_TimeBar.TimeEnd = 0;
            playerPanel_TimeBar.TimeNow = 0;
            playerPanel_TimeBar.OnChangedClimaxPlaybackTime += new IxdavoPlayTimeBar.ChangedClimaxPlaybackTimeEventhandler(playerPanel_TimeBar_OnChangedClimaxPlaybackTime);
            playerPanel_TimeBar.OnClimaxArrowButtonHovered += new IxdavoPlayTimeBar.ClimaxArrowButtonHoveredEventhandler(playerPanel_TimeBar_OnClimaxArrowButtonHovered);
            playerPanel_TimeBar.OnChangedClimaxTime += new IxdavoPlayTimeBar.ChangedClimaxTimeEventhandler(playerPanel_TimeBar_OnChangedClimaxTime);
            playerPanel_TimeBar.OnDragTimeBarChanged += new IxdavoPlayTimeBar.DragTimeBarEventhandler(playerPanel_TimeBar_OnDragTimeBarChanged);
            // 
            // playerPanel_TrackName
            // 
            resources.ApplyResources(playerPanel_TrackName, "playerPanel_TrackName");
            playerPanel_TrackName.BackColor = Color.Transparent;
            playerPanel_TrackName.DisplayText = "It's All Coming Back to Me Now";
            playerPanel_TrackName.ForeColor = Color.White;
            playerPanel_TrackName.IconImage = (Image)resources.GetObject("playerPanel_TrackName.IconImage");
            playerPanel_TrackName.IsHorizonScrolling = false;
            playerPanel_TrackName.MinimumSize = new Size(100, 26);
            playerPanel_TrackName.Name = "playerPanel_TrackName";
            playerPanel_TrackName.TabStop = false;
            playerPanel_TrackName.TrackNameTextSize = new SizeF(167.2656f, 13.5f);
            // 
            // playerPanel_ArtistName
            // 
            playerPanel_ArtistName.AlbumName = "Album DisplayName";
            playerPanel_ArtistName.AlbumNameTextSize = new SizeF(0f, 0f);
            resources.ApplyResources(playerPanel_ArtistName, "playerPanel_ArtistName");
            playerPanel_ArtistName.ArtistName = "Artist DisplayName";
            playerPanel_ArtistName.ArtistNameTextSize = new SizeF(0f, 0f);
            playerPanel_ArtistName.BackColor = Color.Transparent;
            playerPanel_ArtistName.ForeColor = Color.White;
            playerPanel_ArtistName.IconImageAlbum = (Image)resources.GetObject("playerPanel_ArtistName.IconImageAlbum");
            playerPanel_ArtistName.IconImageArtsit = (Image)resources.GetObject("playerPanel_ArtistName.IconImageArtsit");
            playerPanel_ArtistName.IsHorizonScrolling = false;
            playerPanel_ArtistName.MinimumSize = new Size(100, 26);
            playerPanel_ArtistName.Name = "playerPanel_ArtistName";
            playerPanel_ArtistName.TabStop = false;
            playerPanel_ArtistName.TextChnageIntervalTimeSec = 10;
            // 
            // playerPanel_AlbumArt
            // 
            playerPanel_AlbumArt.AlbumArt = null;
            resources.ApplyResources(playerPanel_AlbumArt, "playerPanel_AlbumArt");
            playerPanel_AlbumArt.Caption = null;
            playerPanel_AlbumArt.Cursor = Cursors.Default;
            playerPanel_AlbumArt.IsAlbumArtChanged = false;
            playerPanel_AlbumArt.Name = "playerPanel_AlbumArt";
            playerPanel_AlbumArt.TabStop = false;
            playerPanel_AlbumArt.AlbumArtChange += new IxdavoAlbumArtPictureBox.AlbumArtChangeEventHandler(playerPanel_AlbumArt_AlbumArtChange);
            playerPanel_AlbumArt.DragDrop += new DragEventHandler(playerPanel_AlbumArt_DragDrop);
            playerPanel_AlbumArt.DragEnter += new DragEventHandler(playerPanel_AlbumArt_DragEnter);
            // 
            // tableLayoutPanelToolBar
            // 
            tableLayoutPanelToolBar.BackColor = Color.White;
            resources.ApplyResources(tableLayoutPanelToolBar, "tableLayoutPanelToolBar");
            tableLayoutPanelToolBar.Controls.Add(searchPanel, 2, 0);
            tableLayoutPanelToolBar.Controls.Add(toolBar, 0, 0);
            tableLayoutPanelToolBar.Controls.Add(pictureBoxZalnodorLogo, 3, 0);
            tableLayoutPanelToolBar.Name = "tableLayoutPanelToolBar";
            // 
            // searchPanel
            // 
            searchPanel.BorderFrameColor = Color.Black;
            searchPanel.Controls.Add(searchBar_SelectItemList);
            searchPanel.Controls.Add(searchBar_SearchFavoriteButton);
            searchPanel.Controls.Add(searchBar_SearchText);
            searchPanel.Controls.Add(buttonDeleteSearchText);
            searchPanel.Controls.Add(searchBar_SelectedItemIcon);
            searchPanel.Controls.Add(searchBar_SearchIcon);
            resources.ApplyResources(searchPanel, "searchPanel");
            searchPanel.DrawFrameStartX = 60;
            searchPanel.Name = "searchPanel";
            searchPanel.TabStop = false;
            // 
            // buttonDeleteSearchText
            // 
            buttonDeleteSearchText.AllowClick = true;
            buttonDeleteSearchText.AutoCheck = true;
            buttonDeleteSearchText.BackColor = Color.Transparent;
            buttonDeleteSearchText.Checked = false;
            buttonDeleteSearchText.CheckedHoverImage = null;
            buttonDeleteSearchText.CheckedInactiveImage = null;
            buttonDeleteSearchText.CheckedNormalImage = null;
            buttonDeleteSearchText.CheckedPressImage = null;
            buttonDeleteSearchText.IconImage = null;
            resources.ApplyResources(buttonDeleteSearchText, "buttonDeleteSearchText");
            buttonDeleteSearchText.Name = "buttonDeleteSearchText";
            buttonDeleteSearchText.RegionStyle = IxdavoImageButton.ButtonRegionStyles.Rectangle;
            buttonDeleteSearchText.TabStop = false;
            buttonDeleteSearchText.TwoState = false;
            buttonDeleteSearchText.UncheckedHoverImage = (Image)resources.GetObject("buttonDeleteSearchText.UncheckedHoverImage");
            buttonDeleteSearchText.UncheckedInactiveImage = (Image)resources.GetObject("buttonDeleteSearchText.UncheckedInactiveImage");
            buttonDeleteSearchText.UncheckedNormalImage = (Image)resources.GetObject("buttonDeleteSearchText.UncheckedNormalImage");
            buttonDeleteSearchText.UncheckedPressImage = (Image)resources.GetObject("buttonDeleteSearchText.UncheckedPressImage");
            buttonDeleteSearchText.Click += new EventHandler(searchBar_DeleteButton_Click);
            // 
            // searchBar_SearchIcon
            // 
            resources.ApplyResources(searchBar_SearchIcon, "searchBar_SearchIcon");
            searchBar_SearchIcon.Image = (Image)resources.GetObject("searchBar_SearchIcon.Image");
            searchBar_SearchIcon.Name = "searchBar_SearchIcon";
            searchBar_SearchIcon.TabStop = false;
            // 
            // pictureBoxZalnodorLogo
            // 
            resources.ApplyResources(pictureBoxZalnodorLogo, "pictureBoxZalnodorLogo");
            pictureBoxZalnodorLogo.Name = "pictureBoxZalnodorLogo";
            pictureBoxZalnodorLogo.TabStop = false;
            // 
            // contextMenuSearchType
            // 
            contextMenuSearchType.Items.AddRange(new ToolStripItem[] {
                searchBar_Condition_All,
                searchBar_Condition_Title,
                searchBar_Condition_Artist,
                searchBar_Condition_Album,
                searchBar_Condition_Genre,
                searchBar_Condition_Year,
                searchBar_Condition_Favorite});
            contextMenuSearchType.Name = "contextMenuSearchType";
            resources.ApplyResources(contextMenuSearchType, "contextMenuSearchType");
            contextMenuSearchType.Closing += new ToolStripDropDownClosingEventHandler(contextMenuSearchType_Closing);
            resources.ApplyResources(searchBar_Condition_All, "searchBar_Condition_All");
            searchBar_Condition_All.Name = "searchBar_Condition_All";
            searchBar_Condition_All.Click += new EventHandler(searchBar_Condition_All_Click);
            resources.ApplyResources(searchBar_Condition_Title, "searchBar_Condition_Title");
            searchBar_Condition_Title.Name = "searchBar_Condition_Title";
            searchBar_Condition_Title.Click += new EventHandler(searchBar_Condition_Title_Click);
            resources.ApplyResources(searchBar_Condition_Artist, "searchBar_Condition_Artist");
            searchBar_Condition_Artist.Name = "searchBar_Condition_Artist";
            searchBar_Condition_Artist.Click += new EventHandler(searchBar_Condition_Artist_Click);
            resources.ApplyResources(searchBar_Condition_Album, "searchBar_Condition_Album");
            searchBar_Condition_Album.Name = "searchBar_Condition_Album";
            searchBar_Condition_Album.Click += new EventHandler(searchBar_Condition_Album_Click);
            resources.ApplyResources(searchBar_Condition_Genre, "searchBar_Condition_Genre");
            searchBar_Condition_Genre.Name = "searchBar_Condition_Genre";
            searchBar_Condition_Genre.Click += new EventHandler(searchBar_Condition_Genre_Click);
            resources.ApplyResources(searchBar_Condition_Year, "searchBar_Condition_Year");
            searchBar_Condition_Year.Name = "searchBar_Condition_Year";
            searchBar_Condition_Year.Click += new EventHandler(searchBar_Condition_Year_Click);
            resources.ApplyResources(searchBar_Condition_Favorite, "searchBar_Condition_Favorite");
            searchBar_Condition_Favorite.Name = "searchBar_Condition_Favorite";
            searchBar_Condition_Favorite.Click += new EventHandler(searchBar_Condition_Favorite_Click);
            // 
            // timerFileListSelect
            // 
            timerFileListSelect.Interval = 500;
            timerFileListSelect.Tick += new EventHandler(timerFileListSelect_Tick);
            // 
            // splitContainer_MainFrame
            // 
            resources.ApplyResources(splitContainer_MainFrame, "splitContainer_MainFrame");
            splitContainer_MainFrame.DrawBackground = false;
            splitContainer_MainFrame.FixedPanel = FixedPanel.Panel1;
            splitContainer_MainFrame.Name = "splitContainer_MainFrame";
            splitContainer_MainFrame.Panel1.Controls.Add(panel_Library);
            splitContainer_MainFrame.Panel1.Controls.Add(statusStrip_Target);
            splitContainer_MainFrame.Panel2.Controls.Add(panelTargetInfo);
            splitContainer_MainFrame.Panel2.Controls.Add(panelUnregistTargetInfo);
            splitContainer_MainFrame.Panel2.Controls.Add(panelFileListbackgroundPanel);
            splitContainer_MainFrame.TabStop = false;
            // 
            // statusStrip_Target
            // 
            statusStrip_Target.Items.AddRange(new ToolStripItem[] {
                statusStrip_Target_Label});
            resources.ApplyResources(statusStrip_Target, "statusStrip_Target");
            statusStrip_Target.Name = "statusStrip_Target";
            statusStrip_Target.RenderMode = ToolStripRenderMode.ManagerRenderMode;
            statusStrip_Target.SizingGrip = false;
            statusStrip_Target_Label.Margin = new Padding(3, 3, 0, 2);
            statusStrip_Target_Label.Name = "statusStrip_Target_Label";
            resources.ApplyResources(statusStrip_Target_Label, "statusStrip_Target_Label");
            // 
            // panelTargetInfo
            // 
            panelTargetInfo.BackColor = Color.White;
            panelTargetInfo.BorderStyle = BorderStyle.FixedSingle;
            panelTargetInfo.Controls.Add(buttonUpdateTargetInfo);
            panelTargetInfo.Controls.Add(syncExcuteButton);
            panelTargetInfo.Controls.Add(groupBoxTargetInfo);
            resources.ApplyResources(panelTargetInfo, "panelTargetInfo");
            panelTargetInfo.Name = "panelTargetInfo";
            resources.ApplyResources(buttonUpdateTargetInfo, "buttonUpdateTargetInfo");
            buttonUpdateTargetInfo.Name = "buttonUpdateTargetInfo";
            buttonUpdateTargetInfo.UseVisualStyleBackColor = true;
            // 
            // groupBoxTargetInfo
            // 
            groupBoxTargetInfo.Controls.Add(textBoxTargetFolderPathValue);
            groupBoxTargetInfo.Controls.Add(textBoxTargetNameValue);
            groupBoxTargetInfo.Controls.Add(groupBoxTargetCondition);
            groupBoxTargetInfo.Controls.Add(labelTargetMediaSizeValue);
            groupBoxTargetInfo.Controls.Add(labelTargetModelNameValue);
            groupBoxTargetInfo.Controls.Add(labelTargetFolderPath);
            groupBoxTargetInfo.Controls.Add(labelTargetMediaSize);
            groupBoxTargetInfo.Controls.Add(labelTargetName);
            groupBoxTargetInfo.Controls.Add(labelTargetModelName);
            groupBoxTargetInfo.Controls.Add(buttonChangeIcon);
            groupBoxTargetInfo.Controls.Add(pictureBoxTargetIcon);
            resources.ApplyResources(groupBoxTargetInfo, "groupBoxTargetInfo");
            groupBoxTargetInfo.Name = "groupBoxTargetInfo";
            groupBoxTargetInfo.TabStop = false;
            resources.ApplyResources(textBoxTargetFolderPathValue, "textBoxTargetFolderPathValue");
            textBoxTargetFolderPathValue.Name = "textBoxTargetFolderPathValue";
            textBoxTargetFolderPathValue.ReadOnly = true;
            resources.ApplyResources(textBoxTargetNameValue, "textBoxTargetNameValue");
            textBoxTargetNameValue.Name = "textBoxTargetNameValue";
            // 
            // groupBoxTargetCondition
            // 
            groupBoxTargetCondition.Controls.Add(checkBoxSetting_WriteTagInfo);
            groupBoxTargetCondition.Controls.Add(checkBoxSetting_IntroScan);
            groupBoxTargetCondition.Controls.Add(checkBoxSetting_Normalize);
            groupBoxTargetCondition.Controls.Add(checkBoxSetting_AlbumArt);
            resources.ApplyResources(groupBoxTargetCondition, "groupBoxTargetCondition");
            groupBoxTargetCondition.Name = "groupBoxTargetCondition";
            groupBoxTargetCondition.TabStop = false;
            resources.ApplyResources(checkBoxSetting_WriteTagInfo, "checkBoxSetting_WriteTagInfo");
            checkBoxSetting_WriteTagInfo.Name = "checkBoxSetting_WriteTagInfo";
            checkBoxSetting_WriteTagInfo.UseVisualStyleBackColor = true;
            resources.ApplyResources(checkBoxSetting_IntroScan, "checkBoxSetting_IntroScan");
            checkBoxSetting_IntroScan.Name = "checkBoxSetting_IntroScan";
            checkBoxSetting_IntroScan.UseVisualStyleBackColor = true;
            resources.ApplyResources(checkBoxSetting_Normalize, "checkBoxSetting_Normalize");
            checkBoxSetting_Normalize.Name = "checkBoxSetting_Normalize";
            checkBoxSetting_Normalize.UseVisualStyleBackColor = true;
            resources.ApplyResources(checkBoxSetting_AlbumArt, "checkBoxSetting_AlbumArt");
            checkBoxSetting_AlbumArt.Name = "checkBoxSetting_AlbumArt";
            checkBoxSetting_AlbumArt.UseVisualStyleBackColor = true;
            resources.ApplyResources(labelTargetMediaSizeValue, "labelTargetMediaSizeValue");
            labelTargetMediaSizeValue.Name = "labelTargetMediaSizeValue";
            resources.ApplyResources(labelTargetModelNameValue, "labelTargetModelNameValue");
            labelTargetModelNameValue.Name = "labelTargetModelNameValue";
            resources.ApplyResources(labelTargetFolderPath, "labelTargetFolderPath");
            labelTargetFolderPath.Name = "labelTargetFolderPath";
            resources.ApplyResources(labelTargetMediaSize, "labelTargetMediaSize");
            labelTargetMediaSize.Name = "labelTargetMediaSize";
            resources.ApplyResources(labelTargetName, "labelTargetName");
            labelTargetName.Name = "labelTargetName";
            resources.ApplyResources(labelTargetModelName, "labelTargetModelName");
            labelTargetModelName.Name = "labelTargetModelName";
            resources.ApplyResources(buttonChangeIcon, "buttonChangeIcon");
            buttonChangeIcon.Name = "buttonChangeIcon";
            buttonChangeIcon.UseVisualStyleBackColor = true;
            resources.ApplyResources(pictureBoxTargetIcon, "pictureBoxTargetIcon");
            pictureBoxTargetIcon.Name = "pictureBoxTargetIcon";
            pictureBoxTargetIcon.TabStop = false;
            // 
            // panelUnregistTargetInfo
            // 
            panelUnregistTargetInfo.BorderStyle = BorderStyle.FixedSingle;
            panelUnregistTargetInfo.Controls.Add(buttonUnregistTarget_CreateDatabase);
            panelUnregistTargetInfo.Controls.Add(buttonUnregistTarget_Regist);
            panelUnregistTargetInfo.Controls.Add(labelUnregistTargetDescription);
            resources.ApplyResources(panelUnregistTargetInfo, "panelUnregistTargetInfo");
            panelUnregistTargetInfo.Name = "panelUnregistTargetInfo";
            resources.ApplyResources(buttonUnregistTarget_CreateDatabase, "buttonUnregistTarget_CreateDatabase");
            buttonUnregistTarget_CreateDatabase.Name = "buttonUnregistTarget_CreateDatabase";
            buttonUnregistTarget_CreateDatabase.UseVisualStyleBackColor = true;
            resources.ApplyResources(buttonUnregistTarget_Regist, "buttonUnregistTarget_Regist");
            buttonUnregistTarget_Regist.Name = "buttonUnregistTarget_Regist";
            buttonUnregistTarget_Regist.UseVisualStyleBackColor = true;
            resources.ApplyResources(labelUnregistTargetDescription, "labelUnregistTargetDescription");
            labelUnregistTargetDescription.Name = "labelUnregistTargetDescription";
            // 
            // panelFileListbackgroundPanel
            // 
            panelFileListbackgroundPanel.BackColor = Color.White;
            panelFileListbackgroundPanel.Controls.Add(splitContainer_NavigationFileListSplit);
            resources.ApplyResources(panelFileListbackgroundPanel, "panelFileListbackgroundPanel");
            panelFileListbackgroundPanel.Name = "panelFileListbackgroundPanel";
            // 
            // splitContainer_NavigationFileListSplit
            // 
            resources.ApplyResources(splitContainer_NavigationFileListSplit, "splitContainer_NavigationFileListSplit");
            splitContainer_NavigationFileListSplit.DrawBackground = false;
            splitContainer_NavigationFileListSplit.FixedPanel = FixedPanel.Panel1;
            splitContainer_NavigationFileListSplit.Name = "splitContainer_NavigationFileListSplit";
            splitContainer_NavigationFileListSplit.Panel1.Controls.Add(splitContainer_NavigationSplit);
            splitContainer_NavigationFileListSplit.Panel2.Controls.Add(buttonLassoBackAnalysis);
            splitContainer_NavigationFileListSplit.Panel2.Controls.Add(analysisProgressBar);
            splitContainer_NavigationFileListSplit.Panel2.Controls.Add(labelAnalysisFileName);
            splitContainer_NavigationFileListSplit.Panel2.Controls.Add(fileListDataGridView);
            splitContainer_NavigationFileListSplit.Panel2.Controls.Add(headerStrip_FileList);
            splitContainer_NavigationFileListSplit.Panel2.Controls.Add(statusStrip_FileList);
            splitContainer_NavigationFileListSplit.TabStop = false;
            // 
            // splitContainer_NavigationSplit
            // 
            resources.ApplyResources(splitContainer_NavigationSplit, "splitContainer_NavigationSplit");
            splitContainer_NavigationSplit.DrawBackground = false;
            splitContainer_NavigationSplit.Name = "splitContainer_NavigationSplit";
            splitContainer_NavigationSplit.Panel1.Controls.Add(artistListBox);
            splitContainer_NavigationSplit.Panel1.Controls.Add(headerStrip_Artist);
            splitContainer_NavigationSplit.Panel2.Controls.Add(albumListBox);
            splitContainer_NavigationSplit.Panel2.Controls.Add(headerStrip_Album);
            splitContainer_NavigationSplit.TabStop = false;
            // 
            // artistListBox
            // 
            artistListBox.AllowSelectedEventNotify = true;
            artistListBox.BackColor = Color.White;
            artistListBox.BorderStyle = BorderStyle.FixedSingle;
            artistListBox.ContextMenuStrip = contextMenu_ArtistAlbum;
            resources.ApplyResources(artistListBox, "artistListBox");
            artistListBox.DrawItemImage = true;
            artistListBox.DrawMode = DrawMode.OwnerDrawFixed;
            artistListBox.FormattingEnabled = true;
            artistListBox.Name = "artistListBox";
            artistListBox.SelectionActiveColorEnd = Color.FromArgb(146, 138, 253);
            artistListBox.SelectionActiveColorStart = Color.FromArgb(39, 0, 61);
            artistListBox.SelectionActiveGradMode = LinearGradientMode.Horizontal;
            artistListBox.SelectionDeactiveColorEnd = Color.FromArgb(230, 235, 248);
            artistListBox.SelectionDeactiveColorStart = Color.FromArgb(192, 205, 228);
            artistListBox.SelectionDeactiveGradMode = LinearGradientMode.Horizontal;
            artistListBox.SelectionMode = SelectionMode.MultiExtended;
            artistListBox.QueryContinueDrag += new QueryContinueDragEventHandler(EachViewQueryContinueDrag);
            artistListBox.DoubleClick += new EventHandler(Playback_DoubleClick);
            // 
            // contextMenu_ArtistAlbum
            // 
            contextMenu_ArtistAlbum.Items.AddRange(new ToolStripItem[] {
                contextMenu_ArtistAlbum_Property,
                toolStripSeparator25,
                contextMenu_ArtistAlbum_SearchAlbum,
                contextMenu_ArtistAlbum_SearchArtist,
                toolStripSeparator26,
                contextMenu_ArtistAlbum_LookupSong});
            contextMenu_ArtistAlbum.Name = "contextMenu_ArtistAlbum";
            resources.ApplyResources(contextMenu_ArtistAlbum, "contextMenu_ArtistAlbum");
            contextMenu_ArtistAlbum.Opening += new CancelEventHandler(contextMenu_ArtistAlbum_Opening);
            contextMenu_ArtistAlbum_Property.Name = "contextMenu_ArtistAlbum_Property";
            resources.ApplyResources(contextMenu_ArtistAlbum_Property, "contextMenu_ArtistAlbum_Property");
            contextMenu_ArtistAlbum_Property.Click += new EventHandler(contextMenu_ArtistAlbum_Property_Click);
            toolStripSeparator25.Name = "toolStripSeparator25";
            resources.ApplyResources(toolStripSeparator25, "toolStripSeparator25");
            contextMenu_ArtistAlbum_SearchAlbum.Name = "contextMenu_ArtistAlbum_SearchAlbum";
            resources.ApplyResources(contextMenu_ArtistAlbum_SearchAlbum, "contextMenu_ArtistAlbum_SearchAlbum");
            contextMenu_ArtistAlbum_SearchAlbum.Click += new EventHandler(webSearchAmazonToolStripMenuItem_Click);
            contextMenu_ArtistAlbum_SearchArtist.Name = "contextMenu_ArtistAlbum_SearchArtist";
            resources.ApplyResources(contextMenu_ArtistAlbum_SearchArtist, "contextMenu_ArtistAlbum_SearchArtist");
            contextMenu_ArtistAlbum_SearchArtist.Click += new EventHandler(webSearchWikipediaToolStripMenuItem_Click);
            toolStripSeparator26.Name = "toolStripSeparator26";
            resources.ApplyResources(toolStripSeparator26, "toolStripSeparator26");
            contextMenu_ArtistAlbum_LookupSong.Name = "contextMenu_ArtistAlbum_LookupSong";
            resources.ApplyResources(contextMenu_ArtistAlbum_LookupSong, "contextMenu_ArtistAlbum_LookupSong");
            contextMenu_ArtistAlbum_LookupSong.Click += new EventHandler(contextMenu_ArtistAlbum_LookupSong_Click);
            // 
            // headerStrip_Artist
            // 
            resources.ApplyResources(headerStrip_Artist, "headerStrip_Artist");
            headerStrip_Artist.IsActive = false;
            headerStrip_Artist.Items.AddRange(new ToolStripItem[] {
                headerStrip_Artist_Label});
            headerStrip_Artist.Name = "headerStrip_Artist";
            headerStrip_Artist.RenderMode = ToolStripRenderMode.ManagerRenderMode;
            headerStrip_Artist.SizingGrip = false;
            headerStrip_Artist.Click += new EventHandler(headerStrip_Click);
            headerStrip_Artist_Label.ForeColor = Color.White;
            headerStrip_Artist_Label.Margin = new Padding(5, 3, 0, 2);
            headerStrip_Artist_Label.Name = "headerStrip_Artist_Label";
            resources.ApplyResources(headerStrip_Artist_Label, "headerStrip_Artist_Label");
            // 
            // albumListBox
            // 
            albumListBox.AllowSelectedEventNotify = true;
            albumListBox.BackColor = Color.White;
            albumListBox.BorderStyle = BorderStyle.FixedSingle;
            albumListBox.ContextMenuStrip = contextMenu_ArtistAlbum;
            resources.ApplyResources(albumListBox, "albumListBox");
            albumListBox.DrawItemImage = true;
            albumListBox.DrawMode = DrawMode.OwnerDrawFixed;
            albumListBox.FormattingEnabled = true;
            albumListBox.Name = "albumListBox";
            albumListBox.SelectionActiveColorEnd = Color.FromArgb(146, 138, 253);
            albumListBox.SelectionActiveColorStart = Color.FromArgb(39, 0, 61);
            albumListBox.SelectionActiveGradMode = LinearGradientMode.Horizontal;
            albumListBox.SelectionDeactiveColorEnd = Color.FromArgb(230, 235, 248);
            albumListBox.SelectionDeactiveColorStart = Color.FromArgb(192, 205, 228);
            albumListBox.SelectionDeactiveGradMode = LinearGradientMode.Horizontal;
            albumListBox.SelectionMode = SelectionMode.MultiExtended;
            albumListBox.QueryContinueDrag += new QueryContinueDragEventHandler(EachViewQueryContinueDrag);
            albumListBox.DoubleClick += new EventHandler(Playback_DoubleClick);
            // 
            // headerStrip_Album
            // 
            resources.ApplyResources(headerStrip_Album, "headerStrip_Album");
            headerStrip_Album.IsActive = false;
            headerStrip_Album.Items.AddRange(new ToolStripItem[] {
                headerStrip_Album_Label});
            headerStrip_Album.Name = "headerStrip_Album";
            headerStrip_Album.RenderMode = ToolStripRenderMode.ManagerRenderMode;
            headerStrip_Album.SizingGrip = false;
            headerStrip_Album.Click += new EventHandler(headerStrip_Click);
            headerStrip_Album_Label.ForeColor = Color.White;
            headerStrip_Album_Label.Margin = new Padding(5, 3, 0, 2);
            headerStrip_Album_Label.Name = "headerStrip_Album_Label";
            resources.ApplyResources(headerStrip_Album_Label, "headerStrip_Album_Label");
            // 
            // analysisProgressBar
            // 
            resources.ApplyResources(analysisProgressBar, "analysisProgressBar");
            analysisProgressBar.BackColor = Color.Transparent;
            analysisProgressBar.DisplayText = "99999 / 99999";
            analysisProgressBar.EdgeLeftImage = (Image)resources.GetObject("analysisProgressBar.EdgeLeftImage");
            analysisProgressBar.EdgeMidImage = (Image)resources.GetObject("analysisProgressBar.EdgeMidImage");
            analysisProgressBar.EdgeRightImage = (Image)resources.GetObject("analysisProgressBar.EdgeRightImage");
            analysisProgressBar.MinimumSize = new Size(50, 11);
            analysisProgressBar.Name = "analysisProgressBar";
            analysisProgressBar.PercentageValue = 0;
            analysisProgressBar.ProgressBarColor = Color.FromArgb(27, 91, 157);
            analysisProgressBar.ProgressBarDrawStartPointX = 2;
            analysisProgressBar.ProgressBarHight = 3;
            analysisProgressBar.ProgressMaximumValue = 100L;
            analysisProgressBar.ProgressValue = 0L;
            analysisProgressBar.TabStop = false;
            // 
            // labelAnalysisFileName
            // 
            resources.ApplyResources(labelAnalysisFileName, "labelAnalysisFileName");
            labelAnalysisFileName.Name = "labelAnalysisFileName";
            labelAnalysisFileName.TabStop = false;
            // 
            // fileListDataGridView
            // 
            fileListDataGridView.AllowDrop = true;
            fileListDataGridView.AllowUserToAddRows = false;
            fileListDataGridView.AllowUserToDeleteRows = false;
            fileListDataGridView.AllowUserToOrderColumns = true;
            fileListDataGridView.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = Color.FromArgb(219, 219, 219);
            fileListDataGridView.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            fileListDataGridView.AnalyzeStateIconAnalyzed = (Image)resources.GetObject("fileListDataGridView.AnalyzeStateIconAnalyzed");
            fileListDataGridView.AnalyzeStateIconFailure = (Image)resources.GetObject("fileListDataGridView.AnalyzeStateIconFailure");
            fileListDataGridView.AnalyzeStateIconNotYet = (Image)resources.GetObject("fileListDataGridView.AnalyzeStateIconNotYet");
            fileListDataGridView.AnalyzeStateIconSemiAnalyzed = (Image)resources.GetObject("fileListDataGridView.AnalyzeStateIconSemiAnalyzed");
            fileListDataGridView.BackgroundColor = Color.White;
            fileListDataGridView.BorderStyle = BorderStyle.Fixed3D;
            fileListDataGridView.ColumnGridColor = Color.FromArgb(58, 58, 58);
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = Color.FromArgb(112, 112, 112);
            dataGridViewCellStyle2.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
            dataGridViewCellStyle2.ForeColor = Color.White;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
            fileListDataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            fileListDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            fileListDataGridView.ContextMenuStrip = fileListContext;
            fileListDataGridView.DataGridManagedPathContext = null;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = Color.White;
            dataGridViewCellStyle3.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
            dataGridViewCellStyle3.ForeColor = Color.Black;
            dataGridViewCellStyle3.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = Color.White;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.False;
            fileListDataGridView.DefaultCellStyle = dataGridViewCellStyle3;
            fileListDataGridView.DisplayItemContextMenu = contextMenuDisplayItem;
            fileListDataGridView.DisplayMode = DISPLAY_MODE.LIBRARY;
            resources.ApplyResources(fileListDataGridView, "fileListDataGridView");
            fileListDataGridView.EnableHeadersVisualStyles = false;
            fileListDataGridView.GridColor = Color.FromArgb(181, 181, 181);
            fileListDataGridView.IsAutoPlaylist = false;
            fileListDataGridView.IsSelectedAllAtristAndAlbbum = false;
            fileListDataGridView.IsSerchText = false;
            fileListDataGridView.Name = "fileListDataGridView";
            fileListDataGridView.NowTargetID = 0u;
            fileListDataGridView.PlayStateIconDefault = (Image)resources.GetObject("fileListDataGridView.PlayStateIconDefault");
            fileListDataGridView.PlayStateIconGeneratingFingerprint = (Image)resources.GetObject("fileListDataGridView.PlayStateIconGeneratingFingerprint");
            fileListDataGridView.PlayStateIconLookup = (Image)resources.GetObject("fileListDataGridView.PlayStateIconLookup");
            fileListDataGridView.PlayStateIconLookupWait = (Image)resources.GetObject("fileListDataGridView.PlayStateIconLookupWait");
            fileListDataGridView.PlayStateIconNotFound = (Image)resources.GetObject("fileListDataGridView.PlayStateIconNotFound");
            fileListDataGridView.PlayStateIconPause = (Image)resources.GetObject("fileListDataGridView.PlayStateIconPause");
            fileListDataGridView.PlayStateIconPlay = (Image)resources.GetObject("fileListDataGridView.PlayStateIconPlay");
            fileListDataGridView.ReadOnly = true;
            fileListDataGridView.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = SystemColors.Control;
            dataGridViewCellStyle4.Font = new Font("MS UI Gothic", 8f);
            dataGridViewCellStyle4.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = DataGridViewTriState.True;
            fileListDataGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            fileListDataGridView.RowHeadersVisible = false;
            fileListDataGridView.RowTemplate.Height = 18;
            fileListDataGridView.SelectionActiveColorEnd = Color.FromArgb(146, 138, 253);
            fileListDataGridView.SelectionActiveColorStart = Color.FromArgb(39, 0, 61);
            fileListDataGridView.SelectionActiveGradMode = LinearGradientMode.Horizontal;
            fileListDataGridView.SelectionDeactiveColorEnd = Color.FromArgb(230, 235, 248);
            fileListDataGridView.SelectionDeactiveColorStart = Color.FromArgb(192, 205, 228);
            fileListDataGridView.SelectionDeactiveGradMode = LinearGradientMode.Horizontal;
            fileListDataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            fileListDataGridView.ShowCellToolTips = false;
            fileListDataGridView.SortImageAscending = (Image)resources.GetObject("fileListDataGridView.SortImageAscending");
            fileListDataGridView.SortImageDescending = (Image)resources.GetObject("fileListDataGridView.SortImageDescending");
            fileListDataGridView.StandardTab = true;
            fileListDataGridView.StartImage = (Image)resources.GetObject("fileListDataGridView.StartImage");
            fileListDataGridView.CellDoubleClick += new DataGridViewCellEventHandler(fileListDataGridView_CellDoubleClick);
            fileListDataGridView.CellMouseDown += new DataGridViewCellMouseEventHandler(fileListDataGridView_CellMouseDown);
            fileListDataGridView.DragOver += new DragEventHandler(fileListDataGridView_DragOver);
            fileListDataGridView.CellFormatting += new DataGridViewCellFormattingEventHandler(fileListDataGridView_CellFormatting);
            fileListDataGridView.DragEnter += new DragEventHandler(fileListDataGridView_DragEnter);
            fileListDataGridView.KeyDown += new KeyEventHandler(fileListDataGridView_KeyDown);
            fileListDataGridView.OnColumnSorted += new IxdavoDataGridView.ColumnSortedEventHandler(fileListDataGridView_OnColumnSorted);
            fileListDataGridView.SelectionChanged += new EventHandler(fileListDataGridView_SelectionChanged);
            fileListDataGridView.DragDrop += new DragEventHandler(fileListDataGridView_DragDrop);
            // 
            // headerStrip_FileList
            // 
            resources.ApplyResources(headerStrip_FileList, "headerStrip_FileList");
            headerStrip_FileList.IsActive = false;
            headerStrip_FileList.Items.AddRange(new ToolStripItem[] {
                headerStrip_FileList_Label,
                labelLassoBackAnalysisButton});
            headerStrip_FileList.Name = "headerStrip_FileList";
            headerStrip_FileList.RenderMode = ToolStripRenderMode.ManagerRenderMode;
            headerStrip_FileList.SizingGrip = false;
            headerStrip_FileList.Click += new EventHandler(headerStrip_Click);
            headerStrip_FileList_Label.ForeColor = Color.White;
            headerStrip_FileList_Label.Margin = new Padding(5, 3, 0, 2);
            headerStrip_FileList_Label.Name = "headerStrip_FileList_Label";
            resources.ApplyResources(headerStrip_FileList_Label, "headerStrip_FileList_Label");
            headerStrip_FileList_Label.Spring = true;
            resources.ApplyResources(labelLassoBackAnalysisButton, "labelLassoBackAnalysisButton");
            labelLassoBackAnalysisButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            labelLassoBackAnalysisButton.Name = "labelLassoBackAnalysisButton";
            // 
            // statusStrip_FileList
            // 
            statusStrip_FileList.Items.AddRange(new ToolStripItem[] {
                statusStrip_FileList_Label});
            resources.ApplyResources(statusStrip_FileList, "statusStrip_FileList");
            statusStrip_FileList.Name = "statusStrip_FileList";
            statusStrip_FileList.RenderMode = ToolStripRenderMode.ManagerRenderMode;
            statusStrip_FileList_Label.Margin = new Padding(5, 3, 0, 2);
            statusStrip_FileList_Label.Name = "statusStrip_FileList_Label";
            resources.ApplyResources(statusStrip_FileList_Label, "statusStrip_FileList_Label");
            // 
            // imgaeListArtistAlbumList
            // 
            imgaeListArtistAlbumList.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeListArtistAlbumList.Items"));
            imgaeListArtistAlbumList.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeListArtistAlbumList.Items1"));
            imgaeListArtistAlbumList.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeListArtistAlbumList.Items2"));
            imgaeListArtistAlbumList.Items.Add((IxdavoImgaeList.IxdavoImageItem)resources.GetObject("imgaeListArtistAlbumList.Items3"));
            // 
            // MainFrameForm
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.White;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(splitContainer_MainFrame);
            this.Controls.Add(panelUpper);
            this.Controls.Add(tableLayoutPanelToolBar);
            this.Controls.Add(mainMenu);
            this.Name = "MainFrameForm";
            this.Deactivate += new EventHandler(MainFrameForm_Deactivate);
            this.Load += new EventHandler(MainFrameForm_Load);
            this.Shown += new EventHandler(MainFrameForm_Shown);
            this.Activated += new EventHandler(MainFrameForm_Activated);
            this.FormClosed += new FormClosedEventHandler(MainFrameForm_FormClosed);
            this.FormClosing += new FormClosingEventHandler(MainFrameForm_FormClosing);
            this.Resize += new EventHandler(MainFrameForm_Resize);
            this.ResizeEnd += new EventHandler(MainFrameForm_ResizeEnd);
            panel_Library.ResumeLayout(false);
            libraryTargetContextMenu.ResumeLayout(false);
            targetViewContextMenu.ResumeLayout(false);
            contextMenuTargetSelector.ResumeLayout(false);
            fileListContext.ResumeLayout(false);
            contextMenuDisplayItem.ResumeLayout(false);
            libraryViewContextMenu.ResumeLayout(false);
            contextMenu_ClimaxTime.ResumeLayout(false);
            mainMenu.ResumeLayout(false);
            mainMenu.PerformLayout();
            toolBar.ResumeLayout(false);
            toolBar.PerformLayout();
            contextMenu_IntroSkipTime.ResumeLayout(false);
            panelUpper.ResumeLayout(false);
            playerButtonPanel.ResumeLayout(false);
            ixdavoPlayerPanel.ResumeLayout(false);
            ((ISupportInitialize)playerPanel_AlbumArt).EndInit();
            tableLayoutPanelToolBar.ResumeLayout(false);
            tableLayoutPanelToolBar.PerformLayout();
            searchPanel.ResumeLayout(false);
            searchPanel.PerformLayout();
            ((ISupportInitialize)pictureBoxZalnodorLogo).EndInit();
            contextMenuSearchType.ResumeLayout(false);
            splitContainer_MainFrame.Panel1.ResumeLayout(false);
            splitContainer_MainFrame.Panel1.PerformLayout();
            splitContainer_MainFrame.Panel2.ResumeLayout(false);
            splitContainer_MainFrame.ResumeLayout(false);
            statusStrip_Target.ResumeLayout(false);
            statusStrip_Target.PerformLayout();
            panelTargetInfo.ResumeLayout(false);
            groupBoxTargetInfo.ResumeLayout(false);
            groupBoxTargetInfo.PerformLayout();
            groupBoxTargetCondition.ResumeLayout(false);
            groupBoxTargetCondition.PerformLayout();
            ((ISupportInitialize)pictureBoxTargetIcon).EndInit();
            panelUnregistTargetInfo.ResumeLayout(false);
            panelUnregistTargetInfo.PerformLayout();
            panelFileListbackgroundPanel.ResumeLayout(false);
            splitContainer_NavigationFileListSplit.Panel1.ResumeLayout(false);
            splitContainer_NavigationFileListSplit.Panel2.ResumeLayout(false);
            splitContainer_NavigationFileListSplit.Panel2.PerformLayout();
            splitContainer_NavigationFileListSplit.ResumeLayout(false);
            splitContainer_NavigationSplit.Panel1.ResumeLayout(false);
            splitContainer_NavigationSplit.Panel1.PerformLayout();
            splitContainer_NavigationSplit.Panel2.ResumeLayout(false);
            splitContainer_NavigationSplit.Panel2.PerformLayout();
            splitContainer_NavigationSplit.ResumeLayout(false);
            contextMenu_ArtistAlbum.ResumeLayout(false);
            headerStrip_Artist.ResumeLayout(false);
            headerStrip_Artist.PerformLayout();
            headerStrip_Album.ResumeLayout(false);
            headerStrip_Album.PerformLayout();
            ((ISupportInitialize)fileListDataGridView).EndInit();
            headerStrip_FileList.ResumeLayout(false);
            headerStrip_FileList.PerformLayout();
            statusStrip_FileList.ResumeLayout(false);
            statusStrip_FileList.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
