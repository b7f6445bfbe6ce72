/*
 * Edits a smart playlist's settings in a dialog and writes them back to the SmartPlaylistProperty
 * passed to the constructor. The constructor stores the property and fills the combo boxes. OnLoad
 * then fits the layout and adds the first rule panel before base.OnLoad raises Load, whose handler
 * calls ShowData to copy the property into the controls and add any further rule panels. Rule
 * panels are stacked inside panelConditions; at most ten are enabled at a time, and the scroll bar
 * slides the panel and shifts which ten those are. OK copies every control back into the property,
 * sets PlaylistName and closes with DialogResult.OK, while auto-complete lists are fetched once
 * per target and cached.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;

using Zalnodor.Music.Database;
using Zalnodor.Utility;


namespace Zalnodor
{
    public partial class SmartPlaylistForm : Zalnodor.Controls.IxdavoForm
    {
        /// <summary>
        /// Upper bound on rule panels, checked by AddNewRule; it is also the tab-index stride
        /// between panels, so each panel's inner controls get their own block of 20 indexes.
        /// </summary>
        private const int MAX_RULE_COUNT = 20;
        /// <summary>
        /// Number of rule rows shown before the form stops growing and the scroll bar appears; it
        /// also serves as the tab-index offset of the first panel's block.
        /// </summary>
        private const int MAX_DISPLAY_ITEM_COUNT = 10;

        /// <summary>
        /// Forwarded from the rule panels the first time a given target asks for auto-complete
        /// data; the handler is expected to fill the list in the event arguments.
        /// </summary>
        public event SmartPlaylistAutoCompleteDataRequestEventHandler AutoCompleteDataRequested;
        /// <summary>
        /// Chooses between creating a playlist, where the name is generated on OK, and editing
        /// properties, where the name text box is shown and required.
        /// </summary>
        private AutoplaylistEditMode _editMode = AutoplaylistEditMode.Propery;
        /// <summary>
        /// Input and output: ShowData puts it in the name box, and buttonOk_Click overwrites it
        /// with the typed or generated name.
        /// </summary>
        public string PlaylistName = string.Empty;
        /// <summary>
        /// Name shown when the dialog opened, put back into the text box if the user clears it and
        /// presses OK.
        /// </summary>
        private string _orgPlaylistName = string.Empty;
        /// <summary>
        /// Distance panelConditions moves per scroll step, taken from its height in OnLoad before
        /// any rule panel is added.
        /// </summary>
        private int _moveSize;
        /// <summary>
        /// Form height with exactly one rule row, recorded after SetPlaylistEditMode; row counts
        /// above one add one panel height each to this.
        /// </summary>
        private int _minimumFormHeight;
        /// <summary>
        /// Set at the end of InitializeControls so combo-box change handlers ignore the events
        /// raised while their data sources are bound.
        /// </summary>
        private bool _initialized = false;
        /// <summary>
        /// Rule panels in display order; each panel's Position is kept equal to its index here
        /// after every insert or delete.
        /// </summary>
        private List<PanelRuleGroup> _panelGroupList = new List<PanelRuleGroup>();
        /// <summary>
        /// Auto-complete lists keyed by target, filled by the first request for that target and
        /// reused for all later panels.
        /// </summary>
        private Dictionary<SmartPlaylistTarget, List<string>> _dictAutoCompleteDataList
            = new Dictionary<SmartPlaylistTarget, List<string>>();
        /// <summary>
        /// Property object owned by the caller; it is read in ShowData and changed in place by
        /// buttonOk_Click.
        /// </summary>
        private SmartPlaylistProperty _editProperty;
        /// <summary>
        /// Position of the top enabled rule panel, equal to the scroll bar value after a scroll.
        /// </summary>
        private int _firstDisplayIndex;

        /// <summary>
        /// Zalnodor.SmartPlaylistForm クラスの新しいインスタンスを初期化します。
        /// </summary>
        public SmartPlaylistForm(AutoplaylistEditMode mode, SmartPlaylistProperty prop)
        {
            // Stored before InitializeComponent so the property is available to any handler the
            // designer code triggers.
            _editProperty = prop;
            InitializeComponent();

            // Must follow InitializeComponent because it binds the combo boxes and sets the scroll
            // bar that the designer created.
            InitializeControls(mode);
        }

        /// <summary>
        /// System.Windows.Forms.Form.Load イベントを発生させます。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // Read before AddNewRule resizes panelConditions, so it holds the panel's initial
            // height.
            _moveSize = panelConditions.Height;
            // Must run before AddNewRule so _minimumFormHeight reflects the shrunken or full form
            // before the row-based height formula uses it.
            SetPlaylistEditMode();
            // Creates panel 0 here because ShowData, run from the Load event raised by base.OnLoad
            // below, writes rule 0 into _panelGroupList[0] without adding it.
            AddNewRule(0);
            // Disables the only panel's delete button so at least one rule row always remains.
            UpdateAddDeleteButton();
            // Applies the current check states once; later the CheckedChanged handlers keep them
            // in sync.
            UpdateUseRuleGroupEnabled();
            UpdateLimitSettingEnabled();
            // Raised last so the Load handler sees the panel and layout set up above.
            base.OnLoad(e);
        }

        /// <summary>
        /// オートプレイリスト作成の初期化
        /// </summary>
        private void InitializeControls(AutoplaylistEditMode mode)
        {
            _editMode = mode;

            // 上限数
            List<KeyValuePair<SmartPlaylistLimitType, string>> pairsLimitMode = new List<KeyValuePair<SmartPlaylistLimitType, string>>();
            // Order of these pairs is the list order in the combo box; SelectedValue later maps a
            // SmartPlaylistLimitType back to its row.
            pairsLimitMode.Add(new KeyValuePair<SmartPlaylistLimitType, string>(
                SmartPlaylistLimitType.Song, Zalnodor.Properties.Resources.String_SmartPlaylistRuleLimit_Song));
            pairsLimitMode.Add(new KeyValuePair<SmartPlaylistLimitType, string>(
                SmartPlaylistLimitType.Minutes, Zalnodor.Properties.Resources.String_SmartPlaylistRuleLimit_Minutue));
            pairsLimitMode.Add(new KeyValuePair<SmartPlaylistLimitType, string>(
                SmartPlaylistLimitType.Hours, Zalnodor.Properties.Resources.String_SmartPlaylistRuleLimit_Hour));
            pairsLimitMode.Add(new KeyValuePair<SmartPlaylistLimitType, string>(
                SmartPlaylistLimitType.Megabytes, Zalnodor.Properties.Resources.String_SmartPlaylistRuleLimit_MB));
            pairsLimitMode.Add(new KeyValuePair<SmartPlaylistLimitType, string>(
                SmartPlaylistLimitType.Gigabytes, Zalnodor.Properties.Resources.String_SmartPlaylistRuleLimit_GB));

            // With DisplayMember Value and ValueMember Key, the box shows the resource text while
            // SelectedValue gives or takes the enum.
            comboBoxLimitValue.DisplayMember = "Value";
            comboBoxLimitValue.ValueMember = "Key";
            // Binding the data source can raise SelectedIndexChanged; the handler returns early
            // because _initialized is still false here.
            comboBoxLimitValue.DataSource = pairsLimitMode;

            // 選択モード
            List<KeyValuePair<SmartPlaylistSortOrderType, string>> pairsSelectMode = new List<KeyValuePair<SmartPlaylistSortOrderType, string>>();
            // None is listed with the random-order text, so choosing it means random selection
            // rather than a sort.
            pairsSelectMode.Add(new KeyValuePair<SmartPlaylistSortOrderType, string>(
                SmartPlaylistSortOrderType.None, Zalnodor.Properties.Resources.String_SmartPlaylistRuleOder_Random));
            pairsSelectMode.Add(new KeyValuePair<SmartPlaylistSortOrderType, string>(
                SmartPlaylistSortOrderType.Genre, Zalnodor.Properties.Resources.String_SmartPlaylistRuleOder_Genre));
            pairsSelectMode.Add(new KeyValuePair<SmartPlaylistSortOrderType, string>(
                SmartPlaylistSortOrderType.Artist, Zalnodor.Properties.Resources.String_SmartPlaylistRuleOder_Artist));
            pairsSelectMode.Add(new KeyValuePair<SmartPlaylistSortOrderType, string>(
                SmartPlaylistSortOrderType.Album, Zalnodor.Properties.Resources.String_SmartPlaylistRuleOder_Album));
            pairsSelectMode.Add(new KeyValuePair<SmartPlaylistSortOrderType, string>(
                SmartPlaylistSortOrderType.Year, Zalnodor.Properties.Resources.String_SmartPlaylistRuleOder_Year));
            pairsSelectMode.Add(new KeyValuePair<SmartPlaylistSortOrderType, string>(
                SmartPlaylistSortOrderType.RegistrationDate, Zalnodor.Properties.Resources.String_SmartPlaylistRuleOder_ResistrationDate));
            pairsSelectMode.Add(new KeyValuePair<SmartPlaylistSortOrderType, string>(
                SmartPlaylistSortOrderType.Favorite, Zalnodor.Properties.Resources.String_SmartPlaylistRuleOder_Favatite));

            comboBoxSelectionMode.DisplayMember = "Value";
            comboBoxSelectionMode.ValueMember = "Key";
            // Binding selects the first pair, None, which SongOrderCheckBoxEnabled reads below.
            comboBoxSelectionMode.DataSource = pairsSelectMode;

            // スクロールバーの初期化
            vScrollBar.Visible = false;
            // Range 0..1 is the hidden starting state; AddNewRule sets Maximum to the count of
            // rows beyond ten once scrolling is needed.
            vScrollBar.Minimum = 0;
            vScrollBar.Maximum = 1;
            vScrollBar.Value = 0;

            // Called directly because the selection handler ignores the binding-time event; with
            // None selected the reverse box starts disabled.
            SongOrderCheckBoxEnabled();

            // From here on, combo-box changes are treated as user input.
            _initialized = true;
        }

        /// <summary>
        /// オートプレイリスト編集モードに合わせたレイアウトの変更
        /// </summary>
        private void SetPlaylistEditMode()
        {
            // オートプレイリスト名の有無で、ウィンドウサイズを変更
            if (_editMode == AutoplaylistEditMode.New)
            {
                // Create
                groupBoxPlyalistInfo.Enabled = false;
                // In create mode the name group is hidden and the form shrinks by its height plus
                // its top offset, removing the space above it as well.
                groupBoxPlyalistInfo.Visible = false;
                // Example: a group at Y 12 with height 50 shrinks the form by 62 pixels.
                int moveSize = groupBoxPlyalistInfo.Height + groupBoxPlyalistInfo.Location.Y;
                // Shrinking happens before the anchor change below, so the rule group is not yet
                // pinned to the top and can shift up with the form.
                this.Height -= moveSize;
            }
            else
            {
                // Propery
                this.Text = Zalnodor.Properties.Resources.String_AutoPlaylistProperty;
            }

            // Adding Top keeps the rule group's top edge fixed while later height changes resize
            // the form around it.
            groupBoxRules.Anchor = groupBoxRules.Anchor | AnchorStyles.Top;
            // Captured with one rule row present, which is why row-based heights use Count - 1.
            _minimumFormHeight = Height;
        }


        /// <summary>
        /// オートプレイリストデータの表示
        /// </summary>
        private void ShowData()
        {
            // The text box is only visible outside create mode, but it is filled in every mode.
            textBoxPlaylistName.Text = PlaylistName;
            _orgPlaylistName = PlaylistName;
            checkBoxUseRules.Checked = _editProperty.UseRules;
            radioButtonAndMatch.Checked = _editProperty.AndMatch;
            radioButtonOrMatch.Checked = !_editProperty.AndMatch;

            // Rule 0 reuses the panel created in OnLoad; each later rule appends a new panel
            // first. With no stored rules the single panel keeps its defaults.
            for (int i = 0; i < _editProperty.Rules.Count; i++)
            {
                // AddNewRule(i) with i equal to the count appends at the end, so panels line up
                // with rule order; past MAX_RULE_COUNT AddNewRule adds nothing.
                if (0 < i)
                {
                    AddNewRule(i);
                }
                // Relies on the panel at index i existing, so a stored list longer than
                // MAX_RULE_COUNT would read past the list.
                _panelGroupList[i].SetRule(_editProperty.Rules[i]);
            }

            // 収集済みの曲の中から選ぶ
            comboBoxSelectionMode.SelectedValue = _editProperty.SortOrder;
            // Set even when the order is None; SongOrderCheckBoxEnabled leaves the box disabled in
            // that case.
            checkBoxReverse.Checked = _editProperty.SortOrderReverce;

            // 収集済みの曲の中から選ぶ設定（上限設定
            checkBoxExceedLimit.Checked = _editProperty.ExceedLimit;
            // Written as text; the numeric box's MaxValue at this point depends on the unit last
            // chosen.
            textBoxLimitValue.Text = _editProperty.LimitValue.ToString();
            // Selecting Megabytes here raises the limit box's capacity through
            // comboBoxLimitValue_SelectedIndexChanged, since _initialized is already true.
            comboBoxLimitValue.SelectedValue = _editProperty.LimitType;

            // 常に更新する
            checkBoxAutoUpdate.Checked = _editProperty.AutoUpdate;
        }

        /// <summary>
        /// OKボタンを押したとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            // ルールを使用
            _editProperty.UseRules = checkBoxUseRules.Checked;

            // ルール、条件
            _editProperty.Rules.Clear();
            // Rules are rebuilt from the panels in display order, one rule per panel, whether or
            // not rules are in use.
            foreach (PanelRuleGroup pnRuleGrp in _panelGroupList)
            {
                // Read only to test the target and operator; the record added to the list comes
                // from a fresh GetRule call.
                SmartPlaylistRuleRecord ruleRecord = pnRuleGrp.GetRule();

                // お気に入りならば、追加された数値の確認
                if (ruleRecord.Target == SmartPlaylistTarget.Favorite)
                {
                    // Favorite rules with an equality or inequality operator are added and skipped
                    // past; every other rule reaches the add below, so both paths add one record.
                    if(ruleRecord.Operator == SmartPlaylistOperatorType.IsExactly ||
                        ruleRecord.Operator == SmartPlaylistOperatorType.IsNot)
                    {
                        _editProperty.Rules.Add(pnRuleGrp.GetRule());
                        continue;
                    }
                }
                _editProperty.Rules.Add(pnRuleGrp.GetRule());
            }
            // いずれかに一致する
            _editProperty.AndMatch = radioButtonAndMatch.Checked;

            // 収集済みの曲の中から選ぶ
            _editProperty.SortOrder = (SmartPlaylistSortOrderType)comboBoxSelectionMode.SelectedValue;
            // Random order keeps or renews a seed instead of a reverse flag, so regenerating the
            // playlist can reproduce the same random selection.
            if (_editProperty.SortOrder == SmartPlaylistSortOrderType.None)
            {
                // Random で変更するのは、オートプレイリストを作り直す
                // Seed==0 では、オートプレイリストの再作成で上限数の行数がランダムに具合が悪い
                if (_editProperty.AutoUpdate == checkBoxAutoUpdate.Checked)
                {
                    // オートプレイ作成時も新規作成
                    _editProperty.RandomSeed = new Random().Next();
                }
                // Reverse has no meaning for random order, so it is cleared whatever the check box
                // shows.
                _editProperty.SortOrderReverce = false;
            }
            else
            {
                // Zero marks a sorted playlist; the existing comment notes a zero seed is not used
                // for random order.
                _editProperty.RandomSeed = 0;
                _editProperty.SortOrderReverce = checkBoxReverse.Checked;
            }

            // 常に更新する
            _editProperty.AutoUpdate = checkBoxAutoUpdate.Checked;

            // 収集済みの曲の中から選ぶ設定（上限設定
            _editProperty.ExceedLimit = checkBoxExceedLimit.Checked;
            // SelectedValue is the Key of the bound pair, so the cast yields the chosen limit
            // unit.
            _editProperty.LimitType = (SmartPlaylistLimitType)comboBoxLimitValue.SelectedValue;

            // A negative result leaves the previous LimitValue in place rather than storing it.
            int limitValue = textBoxLimitValue.ToInteger();
            // Zero passes this check and is stored like any other value.
            if (limitValue >= 0)
            {
                _editProperty.LimitValue = limitValue;
            }

            // プレイリスト名
            if (_editMode == AutoplaylistEditMode.New)
            {
                // 自動生成
                PlaylistName = CreateDefaultPlaylistName(_editProperty);
            }
            else
            {
                // プロパティ
                string strNewPlaylistName = textBoxPlaylistName.Text.Trim();
                // Only whitespace also fails, since the text was trimmed above.
                if (string.IsNullOrEmpty(strNewPlaylistName))
                {
                    // The dialog stays open after the message; the settings written to
                    // _editProperty above remain changed.
                    MessageBox.Show(Zalnodor.Properties.Resources.String_AutoPlaylist_NoPlaylistName,
                        base.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    textBoxPlaylistName.Text = _orgPlaylistName;
                    return;
                }
                // Stored trimmed, so surrounding spaces are dropped from the name.
                PlaylistName = strNewPlaylistName;
            }

            // Setting DialogResult on a modal form closes it; Close follows for the non-modal
            // case.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Cancelボタンを押したとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // The Cancel button's DialogResult is set to Cancel in the designer, so a modal caller
            // sees Cancel without any property change.
            Close();
        }

        /// <summary>
        /// ルールの追加用ボタンが押された
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonAddNewRule_Click(object sender, EventArgs e)
        {
            // Only refreshes button states; adding panels goes through the ConditionCountChanged
            // event instead.
            UpdateAddDeleteButton();
        }

        /// <summary>
        /// ルールの削除用ボタンが押された
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            // Only refreshes button states; deleting panels goes through the ConditionCountChanged
            // event instead.
            UpdateAddDeleteButton();
        }

        /// <summary>
        /// 「ルールを使用」のオン・オフで条件欄を変更する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBoxUseRules_CheckedChanged(object sender, EventArgs e)
        {
            // Shared with OnLoad so the initial state and user toggles go through the same code.
            UpdateUseRuleGroupEnabled();
        }
        /// <summary>
        /// Enables or disables every control in the rule group except the check box itself, found
        /// by Name: the two radio buttons, panelBack with all rule panels inside it, and the scroll
        /// bar.
        /// </summary>
        private void UpdateUseRuleGroupEnabled()
        {
            // The scroll bar is toggled here too, so scrolling stops while rules are off, but its
            // visibility is left alone.
            foreach (Control ctrl in this.groupBoxRules.Controls)
            {
                if (ctrl.Name != this.checkBoxUseRules.Name)
                {
                    // Disabling panelBack makes every nested rule panel appear disabled, whatever
                    // UpdateShowPanelRuleGroup set on each.
                    ctrl.Enabled = this.checkBoxUseRules.Checked;
                }
            }
        }

        /// <summary>
        /// 条件の追加
        /// </summary>
        /// <param name="position">追加箇所</param>
        private void AddNewRule(int position)
        {
            // At MAX_RULE_COUNT (20) the call silently does nothing, so callers need not check the
            // count first.
            if (_panelGroupList.Count >= MAX_RULE_COUNT)
            {
                // 既に最大条件数
                return;
            }

            // Layout is suspended while panels are repositioned and resumed at the end of the
            // method.
            panelConditions.SuspendLayout();
            PanelRuleGroup newPanel = new PanelRuleGroup();
            // Each panel forwards its auto-complete request here so all panels share one cache.
            newPanel.AutoCompleteDataRequested += new SmartPlaylistAutoCompleteDataRequestEventHandler(newPanel_AutoCompleteDataRequested);
            newPanel.IconImageList = imgaeListKeyword;

            // Positions at or past the end append; any smaller position inserts the new panel just
            // after that one.
            if (_panelGroupList.Count <= position)
            {
                // Example of appending: with 3 panels, Position becomes 3, TabIndex 8, inner tab
                // indexes start at 10 + 3 * 20 = 70, and Top is 3 panel heights.
                newPanel.Position = _panelGroupList.Count;
                newPanel.TabIndex = newPanel.Position + 5;
                newPanel.UpdateTabIndex(MAX_DISPLAY_ITEM_COUNT + newPanel.Position * MAX_RULE_COUNT);
                newPanel.Top = _panelGroupList.Count * newPanel.Height;
                _panelGroupList.Add(newPanel);
            }
            else
            {
                // Example of inserting after position 1 with 3 panels: the new panel goes to index
                // 2 and the old index 2 moves to 3.
                newPanel.Position = position + 1;
                _panelGroupList.Insert(newPanel.Position, newPanel);
                // All panels are renumbered so Position, TabIndex and the inner tab blocks follow
                // the new order.
                int groupCount = 0;
                foreach (PanelRuleGroup pnRule in _panelGroupList)
                {
                    pnRule.Position = groupCount;
                    pnRule.TabIndex = pnRule.Position + 5;
                    pnRule.UpdateTabIndex(MAX_DISPLAY_ITEM_COUNT + groupCount * MAX_RULE_COUNT);
                    // Only panels from the inserted index down are moved; the ones above keep
                    // their Top.
                    if (position + 1 <= groupCount)
                    {
                        pnRule.Top = pnRule.Height * groupCount;
                    }
                    groupCount++;
                }
            }

            // Run before the panel is shown so its auto-complete request reaches
            // newPanel_AutoCompleteDataRequested through the handler attached above.
            newPanel.InitlializeAutoComplete();
            panelConditions.Controls.Add(newPanel);
            newPanel.Visible = true;
            // The add and delete buttons inside a panel raise this event, which calls back into
            // AddNewRule or DeleteSelectedRule.
            newPanel.ConditionCountChanged += new PanelRuleGroup.ConditionCountChangedEventHandler(Panel_ConditionCountChanged);
            // Sized to hold every panel, including ones scrolled out of view; panelBack clips the
            // part beyond the visible rows.
            panelConditions.Height = _panelGroupList.Count * newPanel.Height;

            // フォーム、スクロールバーのサイズを調節
            if (_panelGroupList.Count > 0 && _panelGroupList.Count <= MAX_DISPLAY_ITEM_COUNT)
            {
                // フォーム高さを増やす
                Height = _minimumFormHeight + ((_panelGroupList.Count - 1) * newPanel.Height);
            }
            else
            {
                // スクロールバーを見せる
                vScrollBar.Visible = true;
                // The form keeps its ten-row height, and Maximum counts rows beyond ten; with 12
                // panels the scroll bar runs 0..2 and LargeChange is 1.
                vScrollBar.Maximum = _panelGroupList.Count - MAX_DISPLAY_ITEM_COUNT;
            }

            // Re-enables the window of visible panels and disables the rest, including the new
            // panel if it lands off screen.
            UpdateShowPanelRuleGroup();
            panelConditions.ResumeLayout();
        }

        /// <summary>
        /// 選択された条件を削除
        /// </summary>
        /// <param name="position">項目名</param>
        private void DeleteSelectedRule(int position)
        {
            // Takes the index in _panelGroupList, which equals the panel's Position.
            panelConditions.SuspendLayout();
            PanelRuleGroup deletePanel = _panelGroupList[position];
            // Kept from the removed panel so the row height is known even when the list becomes
            // empty.
            int panelHeight = deletePanel.Height;
            panelConditions.Controls.Remove(deletePanel);
            _panelGroupList.RemoveAt(position);
            int groupCount = 0;
            int moveTop = 0;
            // Remaining panels are restacked from the top and renumbered, so a gap never remains;
            // tab indexes are not renumbered here.
            foreach (PanelRuleGroup pnRule in _panelGroupList)
            {
                pnRule.Position = groupCount;
                pnRule.Top = moveTop;
                groupCount++;
                moveTop += pnRule.Height;
            }
            // Example: deleting one of 4 panels of height 30 leaves 3 panels and a 90-pixel panel.
            panelConditions.Height = _panelGroupList.Count * panelHeight;

            if (_panelGroupList.Count > 0 && _panelGroupList.Count <= MAX_DISPLAY_ITEM_COUNT)
            {
                // フォーム高さを減らす
                this.Height = _minimumFormHeight + ((_panelGroupList.Count - 1) * panelHeight);
                // Hiding happens on any delete that ends at ten or fewer rows; panelConditions.Top
                // is only adjusted by the check below.
                vScrollBar.Visible = false;
            }
            else
            {
                // スクロールバーを再設定
                vScrollBar.Maximum = _panelGroupList.Count - MAX_DISPLAY_ITEM_COUNT;
            }

            // 最下部でスクロールしていた場合、パネルを引き上げる
            if (_firstDisplayIndex > 0 && _firstDisplayIndex + MAX_DISPLAY_ITEM_COUNT > _panelGroupList.Count)
            {
                // Example: 11 panels scrolled down by one, then one deleted, leaves 10 panels; 1 +
                // 10 > 10, so the panel slides down one step and index 0 is first again.
                panelConditions.Top += _moveSize;
                // Kept in step with the panel offset; the scroll bar value itself is not written
                // here.
                _firstDisplayIndex--;
            }

            // Refreshes which panels are enabled against the possibly changed first index.
            UpdateShowPanelRuleGroup();
            panelConditions.ResumeLayout();
        }

        /// <summary>
        /// Keeps at least one rule row by disabling the delete button when one panel remains; only
        /// the first panel's delete button is touched, as a single panel is always at index 0.
        /// </summary>
        private void UpdateAddDeleteButton()
        {
            if (_panelGroupList.Count == 1)
            {
                _panelGroupList[0].buttonDelete.Enabled = false;
            }
            else if (_panelGroupList.Count > 1)
            {
                _panelGroupList[0].buttonDelete.Enabled = true;
            }

            // At the rule limit every add button is disabled; below it they are all re-enabled,
            // using the first panel's state to skip work when they already are.
            if (_panelGroupList.Count >= MAX_RULE_COUNT)
            {
                foreach (PanelRuleGroup pnRuleGroup in _panelGroupList)
                {
                    pnRuleGroup.buttonAdd.Enabled = false;
                }
            }
            else if (!_panelGroupList[0].buttonAdd.Enabled)
            {
                foreach (PanelRuleGroup pnRuleGroup in _panelGroupList)
                {
                    pnRuleGroup.buttonAdd.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Enables the panels inside the ten-row window and disables the rest, so hidden rows
        /// cannot take focus. Example: with first index 2, positions 2 to 11 are enabled.
        /// </summary>
        private void UpdateShowPanelRuleGroup()
        {
            foreach (PanelRuleGroup pnRuleGroup in _panelGroupList)
            {
                if (pnRuleGroup.Position >= _firstDisplayIndex
                    && pnRuleGroup.Position < (_firstDisplayIndex + MAX_DISPLAY_ITEM_COUNT))
                {
                    // Checked first so panels already enabled do not get the property set again.
                    if (!pnRuleGroup.Enabled)
                    {
                        pnRuleGroup.Enabled = true;
                    }
                }
                else
                {
                    pnRuleGroup.Enabled = false;
                }
            }
        }

        /// <summary>
        /// 項目の追加除去のボタンの表示の更新
        /// </summary>
        /// <param name="e"></param>
        private void Panel_ConditionCountChanged(ConditionCountChangedEventArgs e)
        {
            // Any type other than Add is handled as a delete of the panel at the given position.
            if (e.Type == ConditionCountChangedTypes.Add)
            {
                AddNewRule(e.Position);
            }
            else
            {
                DeleteSelectedRule(e.Position);
            }

            // Runs after every add or delete so the limit and last-row rules stay in force.
            UpdateAddDeleteButton();
        }

        #region VScrollBar の動作
        /// <summary>
        /// 項目欄のスクロールイベントの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void vScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            // Events that do not change the value are ignored so the panel offset stays in step
            // with _firstDisplayIndex.
            if (e.OldValue != e.NewValue)
            {
                // Moves the panel by one _moveSize per step; example: from 0 to 2 the top moves up
                // by two steps, and from 2 back to 1 it moves down by one.
                panelConditions.Top += _moveSize * (e.OldValue - e.NewValue);
                // Stored for UpdateShowPanelRuleGroup and for the pull-up check in
                // DeleteSelectedRule.
                _firstDisplayIndex = e.NewValue;
                UpdateShowPanelRuleGroup();
            }
        }
        #endregion

        /// <summary>
        /// 収集済みの曲の中から選ぶ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxSelectionMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores the change raised while InitializeControls binds the data source.
            if (!_initialized)
            {
                return;
            }

            // A negative index means nothing is selected, which the enum cast below could not
            // handle.
            if (comboBoxSelectionMode.SelectedIndex < 0)
            {
                return;
            }

            SongOrderCheckBoxEnabled();
        }

        /// <summary>
        /// Disables the reverse check box for random order (None) and enables it for every sort
        /// type.
        /// </summary>
        private void SongOrderCheckBoxEnabled()
        {
            // SelectedValue is the Key of the bound pair, so this is the enum value of the chosen
            // row.
            SmartPlaylistSortOrderType orderType = (SmartPlaylistSortOrderType)comboBoxSelectionMode.SelectedValue;

            if (SmartPlaylistSortOrderType.None == orderType)
            {
                // Random は、順方向・逆方向は無
                this.checkBoxReverse.Enabled = false;
                return;
            }

            this.checkBoxReverse.Enabled = true;
        }

        /// <summary>
        /// ロード時の後始末
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SmartPlaylistForm_Load(object sender, EventArgs e)
        {
            // Runs from the Load event that base.OnLoad raises, after OnLoad has already created
            // the first rule panel.
            ShowData();
            // Called again because ShowData may have added panels since the call in OnLoad.
            UpdateAddDeleteButton();
        }

        #region 入力補助用データの作成
        /// <summary>
        /// Caches auto-complete lists per target: the first request for a target goes to this
        /// form's subscribers and stores the list they fill; later requests get the stored list.
        /// With no subscriber the request is left as it arrived and nothing is cached.
        /// </summary>
        private void newPanel_AutoCompleteDataRequested(object sender, SmartPlaylistAutoCompleteDataRequestEventArgs e)
        {
            // musiceditor が作成することになる
            // 次のタイミングからは DB と判断する

            if (AutoCompleteDataRequested != null)
            {
                // The cache is written after the call, so whatever the subscriber placed in the
                // event, even null, is reused for that target from then on.
                if (_dictAutoCompleteDataList.ContainsKey(e.SmartPlaylistTarget) == false)
                {
                    // The event arguments from the panel are passed on as they are, so the
                    // subscriber fills the panel's own request.
                    AutoCompleteDataRequested(this, e);
                    _dictAutoCompleteDataList.Add(e.SmartPlaylistTarget, e.AutoCompleteDataList);
                }
                else
                {
                    // The same list instance goes to every panel asking for this target.
                    e.AutoCompleteDataList = _dictAutoCompleteDataList[e.SmartPlaylistTarget];
                }
            }
        }
        #endregion
        #region プレイリスト自動生成
        /// <summary>
        /// プレイリスト自動作成
        /// </summary>
        /// <returns></returns>
        private string CreateDefaultPlaylistName(SmartPlaylistProperty editProperty)
        {
            // Builds the name used in create mode: the default resource text, replaced by a value
            // from the rules only when exactly one enabled rule has a text-like target and uses an
            // is-exactly or contains operator.
            List<SmartPlaylistRuleRecord> ruleList;
            if (editProperty.UseRules)
            {
                // Rules count toward the name only when rules are in use; otherwise the empty list
                // leaves the default name.
                ruleList = editProperty.Rules;
            }
            else
            {
                ruleList = new List<SmartPlaylistRuleRecord>();
            }

            string newName = Zalnodor.Properties.Resources.String_DefaultAutoPlaylistName;
            if (ruleList.Count > 0)
            {
                // ルールがある
                int ruleCount = 0;
                SmartPlaylistRuleRecord ruleTarget = null;
                foreach (SmartPlaylistRuleRecord rule in ruleList)
                {
                    // Only rules with UseCondition set are counted; other targets such as numbers
                    // or dates never count.
                    if (rule.UseCondition)
                    {
                        switch (rule.Target)
                        {
                            // These targets carry a string or selectable value that can stand for
                            // a name; ruleTarget ends as the last such rule seen.
                            case SmartPlaylistTarget.Title:
                            case SmartPlaylistTarget.Artist:
                            case SmartPlaylistTarget.AlbumArtist:
                            case SmartPlaylistTarget.Album:
                            case SmartPlaylistTarget.Genre:
                            case SmartPlaylistTarget.EncodeFormat:
                            case SmartPlaylistTarget.PlaylistName:
                            case SmartPlaylistTarget.SoundNavigatorCategory:
                            case SmartPlaylistTarget.FileExtension:
                                ruleTarget = rule;
                                ruleCount++;
                                break;

                            default:
                                break;
                        }
                    }
                }

                // ルール一致するのが一つだけの場合は、選択に応じた文字列を名前にする
                if (ruleCount == 1 && ruleTarget != null)
                {
                    // Example: a single Artist rule with Contains and value "X" gives the name
                    // "X"; two such rules, or one with another operator, keep the default.
                    bool text = false;
                    switch (ruleTarget.Operator)
                    {
                        // Only these two operators name the playlist; a negation or prefix test
                        // would not describe the songs by their value alone.
                        case SmartPlaylistOperatorType.IsExactly:
                        case SmartPlaylistOperatorType.Contains:
                            text = true;
                            break;
                        default:
                            text = false;
                            break;
                    }

                    if (text)
                    {
                        switch (ruleTarget.Target)
                        {
                            case SmartPlaylistTarget.EncodeFormat:
                                // 選択式の場合は、特別に特別扱い
                                SmartPlaylistSelectableValue selectedValue
                                    = (SmartPlaylistSelectableValue)Enum.Parse(typeof(SmartPlaylistSelectableValue), ruleTarget.Value);
                                // Enum.Parse throws unless Value is a name of
                                // SmartPlaylistSelectableValue, so this relies on the panel
                                // storing the enum name for this target.
                                newName = PanelRuleGroup.GetEncodeFormatName(selectedValue);
                                break;

                            case SmartPlaylistTarget.Title:
                            case SmartPlaylistTarget.Artist:
                            case SmartPlaylistTarget.AlbumArtist:
                            case SmartPlaylistTarget.Album:
                            case SmartPlaylistTarget.Genre:
                            case SmartPlaylistTarget.PlaylistName:
                            case SmartPlaylistTarget.FileExtension:
                                // データ形式での指定の場合は そのままの文字列
                                if (!string.IsNullOrEmpty(ruleTarget.Value))
                                {
                                    // An empty value keeps the default name rather than producing
                                    // a blank one.
                                    newName = ruleTarget.Value;
                                }
                                break;

                            case SmartPlaylistTarget.SoundNavigatorCategory:
                                SmartPlaylistSelectableValue selectedNavigatorValue
                                    = (SmartPlaylistSelectableValue)Enum.Parse(typeof(SmartPlaylistSelectableValue), ruleTarget.Value);
                                // Same parsing rule as the encode format case; the displayed
                                // category text becomes the name.
                                newName = PanelRuleGroup.GetSoundNavigatorCategory(selectedNavigatorValue);
                                break;

                            default:
                                break;
                        }// end of switch (rule.Target)
                    }// end of if(text)
                }
            }

            // Falls back to the default resource name in every case not handled above.
            return newName;
        }
        #endregion
        #region プレイリストのデータ上限
        /// <summary>
        /// 上限設定のオン・オフで設定欄を変更する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBoxExceedLimit_CheckedChanged(object sender, EventArgs e)
        {
            // Shared with OnLoad so the initial state and later toggles take the same path.
            UpdateLimitSettingEnabled();
        }
        /// <summary>
        /// Enables the number box and unit box only while the limit check box is on, matching
        /// controls by Name so the check box itself stays usable.
        /// </summary>
        private void UpdateLimitSettingEnabled()
        {
            foreach (Control ctrl in this.groupBoxExceedLimit.Controls)
            {
                if (this.checkBoxExceedLimit.Name != ctrl.Name)
                {
                    ctrl.Enabled = this.checkBoxExceedLimit.Checked;
                }
            }
        }

        /// <summary>
        /// データ上限の単位で、入力制限変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxLimitValue_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores the change raised while InitializeControls binds the data source.
            if (!_initialized)
            {
                return;
            }

            // SelectedItem is the bound KeyValuePair itself, so its Key gives the unit directly.
            KeyValuePair<SmartPlaylistLimitType, string> slctItem
                = (KeyValuePair<SmartPlaylistLimitType, string>)comboBoxLimitValue.SelectedItem;

            // Megabytes allows five digits up to 99999; every other unit, including gigabytes,
            // allows four digits up to 9999.
            if (slctItem.Key == SmartPlaylistLimitType.Megabytes)
            {
                // 入力桁数を増やす
                textBoxLimitValue.MaxLength = 5;
                textBoxLimitValue.MaxValue = 99999;
            }
            else
            {
                // 入力桁数は減らす
                textBoxLimitValue.MaxLength = 4;
                textBoxLimitValue.MaxValue = 9999;
            }

            // 入力欄の桁数制限
            if (textBoxLimitValue.Text.Length > textBoxLimitValue.MaxLength)
            {
                // Example: switching from Megabytes to Minutes with "12345" typed leaves "1234",
                // so the text fits the new length limit.
                string newLimitValue = textBoxLimitValue.Text.Substring(0, textBoxLimitValue.MaxLength);
                textBoxLimitValue.Text = newLimitValue;
            }
        }
        #endregion
    }
}
