/*
 * Builds and runs one editable rule row of a smart playlist. The row has a use checkbox, a target
 * combo, an operator combo, and several value inputs, of which only those that fit the chosen
 * target and operator are shown. Picking a target rebuilds the operator list through
 * SetThirdKeyComboBoxList and swaps the value inputs through SetSecondKeyControl; picking an
 * operator then adjusts the date-range inputs through SetForthKeyControl. SetRule pushes a
 * SmartPlaylistRuleRecord into the controls in that same target-then-operator order, and GetRule
 * reads the controls back into a new record, clamping numbers and falling back to today's date
 * when the date text does not parse. The row asks its host for autocomplete words and reports add
 * and delete clicks through events that carry its Position, which is also the sort key used by
 * CompareTo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Zalnodor.Controls;
using Zalnodor.Music.Database;
using Zalnodor.Music.Types;

namespace Zalnodor
{
	/// <summary>
	/// 条件グループコントロール
	/// </summary>
	public class PanelRuleGroup : UserControl, IComparable<PanelRuleGroup>
	{
		#region デリゲートの定義
		/// <summary>
		/// 条件の追加・削除イベントハンドラ
		/// </summary>
		/// <param name="e"></param>
		public delegate void ConditionCountChangedEventHandler(ConditionCountChangedEventArgs e);
		#endregion

		#region イベントの定義
		//条件追加・削除イベント
		private event ConditionCountChangedEventHandler _conditionCountChanged;
		/// <summary>
		/// 条件の追加・削除イベント
		/// </summary>
		public event ConditionCountChangedEventHandler ConditionCountChanged
		{
			// The public event only forwards subscriptions to the private delegate field, so
			// buttonAdd_Click and buttonDelete_Click can test that field for null and invoke it
			// directly; with no subscriber, a click does nothing.
			add { _conditionCountChanged += value; }
			remove { _conditionCountChanged -= value; }
		}

		//オートコンプリート用データの取得
		private event SmartPlaylistAutoCompleteDataRequestEventHandler _autoCompleteDataRequested;
		/// <summary>
		/// コントロールのオートコンプリート用データを取得するイベント
		/// </summary>
		public event SmartPlaylistAutoCompleteDataRequestEventHandler AutoCompleteDataRequested
		{
			// Subscribers are expected to fill AutoCompleteDataList on the args they receive; if
			// nobody subscribes, AutoCompleteDataRequestEvent returns null and SetAutoCompleteData
			// switches autocomplete off instead of filling it.
			add { _autoCompleteDataRequested += value; }
			remove { _autoCompleteDataRequested -= value; }
		}
		#endregion

		#region メンバ変数
		//初期化中フラグ
		private bool _initialized = false;

		//アイコン用イメージリスト
		Zalnodor.Controls.IxdavoImgaeList _imageList = null;

		//ポジション
		private int _position = 0;
		#endregion

		#region コンポーネント
		/// <summary>
		/// Disposed in Dispose only when it is non-null; the controls below are created and added
		/// to this control's Controls collection in InitializeComponent.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		public Zalnodor.Controls.IxdavoFocusCheckBox checkBoxUseCondition;
		/// <summary>
		/// Bound in InitilaizeControls to KeyValuePair&lt;SmartPlaylistTarget, string&gt; items, so
		/// SelectedValue yields the target enum and SelectedItem can be cast back to the pair.
		/// </summary>
		public System.Windows.Forms.ComboBox comboBoxFirstKey;
		/// <summary>
		/// Serves two roles: free text or digits for tag targets, and a date string for the date
		/// targets, depending on how InitializeStringTextBox configures it.
		/// </summary>
		public Zalnodor.Controls.IxdavoSmartPlaylistTextBox textBoxSecondKeyString;
		public System.Windows.Forms.ComboBox comboBoxThirdKey;
		public System.Windows.Forms.Button buttonAdd;
		public System.Windows.Forms.Button buttonDelete;
		private Zalnodor.Controls.IxdavoNumericTextBox textBoxNumberValue;
		private System.Windows.Forms.Label labelUnit;
		/// <summary>
		/// Holds a value chosen from a fixed list: audio formats for EncodeFormat, or the single
		/// synchronized entry for Synchronized.
		/// </summary>
		private System.Windows.Forms.ComboBox comboBoxSecondKey;
		private Zalnodor.Controls.IxdavoDurationTextBox textBoxDuration;
		/// <summary>
		/// Holds the count of days, weeks or months for the InDate and NotInDate operators;
		/// comboBoxDate beside it holds the unit.
		/// </summary>
		private Zalnodor.Controls.IxdavoNumericTextBox textBoxDate;
		private System.Windows.Forms.ComboBox comboBoxDate;
		private Zalnodor.Controls.IxdavoStarRatingButton starRatingButton;
		#endregion

		#region プロパティ

		/// <summary>
		/// デフォルトで表示するアイコンイメージリストを指定します。
		/// </summary>
		public Zalnodor.Controls.IxdavoImgaeList IconImageList
		{
			// Read only by comboBoxSecondKey_DrawItem, which takes the icon at the same index as
			// the item being drawn; a null list just means no icons are drawn.
			get { return _imageList; }
			set { _imageList = value; }
		}
		/// <summary>
		/// ポジション
		/// </summary>
		public int Position
		{
			// Identifies this row to the host in the add and delete events and orders rows in
			// CompareTo; the row itself never changes it.
			get { return _position; }
			set { _position = value; }
		}
		#endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public PanelRuleGroup()
		{
			// InitializeComponent must run first, because InitilaizeControls binds data sources to
			// the controls that it creates.
			InitializeComponent();
			InitilaizeControls();
		}

		#region コンポーネント デザイナで生成されたコード

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PanelRuleGroup));
			this.comboBoxFirstKey = new System.Windows.Forms.ComboBox();
			this.comboBoxThirdKey = new System.Windows.Forms.ComboBox();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.labelUnit = new System.Windows.Forms.Label();
			this.comboBoxSecondKey = new System.Windows.Forms.ComboBox();
			this.textBoxDate = new Zalnodor.Controls.IxdavoNumericTextBox();
			this.comboBoxDate = new System.Windows.Forms.ComboBox();
			this.starRatingButton = new Zalnodor.Controls.IxdavoStarRatingButton();
			this.textBoxDuration = new Zalnodor.Controls.IxdavoDurationTextBox();
			this.textBoxNumberValue = new Zalnodor.Controls.IxdavoNumericTextBox();
			this.textBoxSecondKeyString = new Zalnodor.Controls.IxdavoSmartPlaylistTextBox();
			this.checkBoxUseCondition = new Zalnodor.Controls.IxdavoFocusCheckBox();
			this.SuspendLayout();
			// 
			// comboBoxFirstKey
			// 
			this.comboBoxFirstKey.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxFirstKey.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxFirstKey, "comboBoxFirstKey");
			this.comboBoxFirstKey.Name = "comboBoxFirstKey";
			this.comboBoxFirstKey.SelectedIndexChanged += new System.EventHandler(this.comboBoxFirstKey_SelectedIndexChanged);
			this.comboBoxFirstKey.Enter += new System.EventHandler(this.comboBoxFirstKey_Enter);
			// 
			// comboBoxThirdKey
			// 
			this.comboBoxThirdKey.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxThirdKey.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxThirdKey, "comboBoxThirdKey");
			this.comboBoxThirdKey.Name = "comboBoxThirdKey";
			this.comboBoxThirdKey.SelectedIndexChanged += new System.EventHandler(this.comboBoxThirdKey_SelectedIndexChanged);
			// 
			// buttonAdd
			// 
			resources.ApplyResources(this.buttonAdd, "buttonAdd");
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.UseVisualStyleBackColor = true;
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// buttonDelete
			// 
			resources.ApplyResources(this.buttonDelete, "buttonDelete");
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.UseVisualStyleBackColor = true;
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// labelUnit
			// 
			resources.ApplyResources(this.labelUnit, "labelUnit");
			this.labelUnit.Name = "labelUnit";
			// 
			// comboBoxSecondKey
			// 
			this.comboBoxSecondKey.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSecondKey.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxSecondKey, "comboBoxSecondKey");
			this.comboBoxSecondKey.Name = "comboBoxSecondKey";
			// 
			// textBoxDate
			// 
			resources.ApplyResources(this.textBoxDate, "textBoxDate");
			this.textBoxDate.MaxValue = int.MaxValue;
			this.textBoxDate.MinValue = 0;
			this.textBoxDate.Name = "textBoxDate";
			// 
			// comboBoxDate
			// 
			this.comboBoxDate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDate.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxDate, "comboBoxDate");
			this.comboBoxDate.Name = "comboBoxDate";
			// 
			// starRatingButton
			// 
			this.starRatingButton.DrawClearButton = true;
			resources.ApplyResources(this.starRatingButton, "starRatingButton");
			this.starRatingButton.Name = "starRatingButton";
			this.starRatingButton.NumberOfStars = 5;
			this.starRatingButton.SelectedStars = 0;
			this.starRatingButton.TabStop = false;
			// 
			// textBoxDuration
			// 
			this.textBoxDuration.IntegerNumber = 0;
			resources.ApplyResources(this.textBoxDuration, "textBoxDuration");
			this.textBoxDuration.Name = "textBoxDuration";
			// 
			// textBoxNumberValue
			// 
			resources.ApplyResources(this.textBoxNumberValue, "textBoxNumberValue");
			this.textBoxNumberValue.MaxValue = int.MaxValue;
			this.textBoxNumberValue.MinValue = 0;
			this.textBoxNumberValue.Name = "textBoxNumberValue";
			// 
			// textBoxSecondKeyString
			// 
			resources.ApplyResources(this.textBoxSecondKeyString, "textBoxSecondKeyString");
			this.textBoxSecondKeyString.MaxValue = int.MaxValue;
			this.textBoxSecondKeyString.MinValue = 0;
			this.textBoxSecondKeyString.Name = "textBoxSecondKeyString";
			this.textBoxSecondKeyString.OnlyNumber = false;
			// 
			// checkBoxUseCondition
			// 
			resources.ApplyResources(this.checkBoxUseCondition, "checkBoxUseCondition");
			this.checkBoxUseCondition.Name = "checkBoxUseCondition";
			this.checkBoxUseCondition.UseVisualStyleBackColor = true;
			this.checkBoxUseCondition.Enter += new System.EventHandler(this.checkBoxUseCondition_Enter);
			this.checkBoxUseCondition.CheckedChanged += new System.EventHandler(this.checkBoxUseCondition_CheckedChanged);
			// 
			// PanelRuleGroup
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.starRatingButton);
			this.Controls.Add(this.comboBoxDate);
			this.Controls.Add(this.textBoxDate);
			this.Controls.Add(this.textBoxDuration);
			this.Controls.Add(this.comboBoxSecondKey);
			this.Controls.Add(this.labelUnit);
			this.Controls.Add(this.textBoxNumberValue);
			this.Controls.Add(this.buttonDelete);
			this.Controls.Add(this.buttonAdd);
			this.Controls.Add(this.comboBoxThirdKey);
			this.Controls.Add(this.textBoxSecondKeyString);
			this.Controls.Add(this.comboBoxFirstKey);
			this.Controls.Add(this.checkBoxUseCondition);
			this.MinimumSize = new System.Drawing.Size(692, 26);
			this.Name = "PanelRuleGroup";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region Protectedメソッド

		/// <summary>
		/// 解放
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// Only the components container is disposed here; the child controls are released by
			// base.Dispose through the Controls collection.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Publicメソッド

		/// <summary>
		/// 比較
		/// </summary>
		/// <param name="prg"></param>
		/// <returns></returns>
		public virtual int CompareTo(PanelRuleGroup prg)
		{
			// Orders rows by Position alone, for example 2 against 5 gives a negative result, so
			// sorting a list of rows puts them in Position order.
			return this.Position.CompareTo(prg.Position);
		}

		/// <summary>
		/// タブインデックスの設定
		/// </summary>
		/// <param name="startIndex"></param>
		public void UpdateTabIndex(int startIndex)
		{
			// Twelve controls are numbered in sequence from startIndex, so a call with 10 assigns
			// tab indexes 10 through 21.
			Control[] tabOrders = null;
			CultureInfo currentCulture = CultureInfo.CurrentUICulture;
			// Only the UI language decides which order is used; for example "ja-JP" gives "ja",
			// and every other language takes the second order.
			string twoLetterLanguageCode = currentCulture.TwoLetterISOLanguageName.ToLower();

			//日本語表示プロダクトと機能固定プロダクトでUI部品挿入位置が異なるため
			//文字列で判定して Tabindexのセット順を変える。
			if (twoLetterLanguageCode == "ja")
			{
				// In this order the operator combo comes after all the value inputs: with
				// startIndex 10 it gets 19, just before delete at 20 and add at 21.
				tabOrders = new Control[] {this.checkBoxUseCondition 
					, this.comboBoxFirstKey 
					, this.starRatingButton 
					, this.textBoxNumberValue 
					, this.textBoxSecondKeyString 
					, this.textBoxDate 
					, this.comboBoxDate 
					, this.comboBoxSecondKey 
					, this.textBoxDuration 
					, this.comboBoxThirdKey 
					, this.buttonDelete 
					, this.buttonAdd };
			}
			else
			{
				// Here the operator combo follows the target combo directly: with startIndex 10 it
				// gets 12, and the value inputs move one place later.
				tabOrders = new Control[] {this.checkBoxUseCondition 
					, this.comboBoxFirstKey 
					, this.comboBoxThirdKey 
					, this.starRatingButton 
					, this.textBoxNumberValue 
					, this.textBoxSecondKeyString 
					, this.textBoxDate 
					, this.comboBoxDate 
					, this.comboBoxSecondKey 
					, this.textBoxDuration 
					, this.buttonDelete 
					, this.buttonAdd };
			}

			// Hidden controls still receive an index, so the numbers stay the same whatever value
			// input is currently visible.
			int tabIndex = startIndex;
			foreach (Control control in tabOrders)
			{
				control.TabIndex = tabIndex;
				tabIndex++;
			}
		}

		#endregion

		#region Privateメソッド

		/// <summary>
		/// コントロールの初期化
		/// </summary>
		private void InitilaizeControls()
		{
			//ターゲットキーコンボボックス生成
			List<KeyValuePair<SmartPlaylistTarget, string>> firstKeyList = new List<KeyValuePair<SmartPlaylistTarget, string>>();
			// Items are shown in the order they are added; each key is the target enum and each
			// value is a localized display string.
			firstKeyList.Add(new KeyValuePair<SmartPlaylistTarget, string>(SmartPlaylistTarget.Artist,Zalnodor.Properties.Resources.String_SmartPlaylistRule1_Artist));
			firstKeyList.Add(new KeyValuePair<SmartPlaylistTarget, string>(SmartPlaylistTarget.Album,Zalnodor.Properties.Resources.String_SmartPlaylistRule1_Album));
			firstKeyList.Add(new KeyValuePair<SmartPlaylistTarget, string>(SmartPlaylistTarget.Genre,Zalnodor.Properties.Resources.String_SmartPlaylistRule1_Genre));
			firstKeyList.Add(new KeyValuePair<SmartPlaylistTarget, string>(SmartPlaylistTarget.TrackNo,Zalnodor.Properties.Resources.String_SmartPlaylistRule1_TrackNo));
			firstKeyList.Add(new KeyValuePair<SmartPlaylistTarget, string>(SmartPlaylistTarget.Label,Zalnodor.Properties.Resources.String_SmartPlaylistRule1_Publisher));
			firstKeyList.Add(new KeyValuePair<SmartPlaylistTarget, string>(SmartPlaylistTarget.Year,Zalnodor.Properties.Resources.String_SmartPlaylistRule1_Year));
			firstKeyList.Add(new KeyValuePair<SmartPlaylistTarget, string>(SmartPlaylistTarget.FileSize,Zalnodor.Properties.Resources.String_SmartPlaylistRule1_FileSize));
			firstKeyList.Add(new KeyValuePair<SmartPlaylistTarget, string>(SmartPlaylistTarget.Comment,Zalnodor.Properties.Resources.String_SmartPlaylistRule1_Comment));
			firstKeyList.Add(new KeyValuePair<SmartPlaylistTarget, string>(SmartPlaylistTarget.Duration,Zalnodor.Properties.Resources.String_SmartPlaylistRule1_Duration));
			firstKeyList.Add(new KeyValuePair<SmartPlaylistTarget, string>(SmartPlaylistTarget.EncodeFormat,Zalnodor.Properties.Resources.String_SmartPlaylistRule1_EncodeFormat));
			firstKeyList.Add(new KeyValuePair<SmartPlaylistTarget, string>(SmartPlaylistTarget.SamplingRate,Zalnodor.Properties.Resources.String_SmartPlaylistRule1_SamplingRate));
			firstKeyList.Add(new KeyValuePair<SmartPlaylistTarget, string>(SmartPlaylistTarget.BitRate,Zalnodor.Properties.Resources.String_SmartPlaylistRule1_BitRate));
			firstKeyList.Add(new KeyValuePair<SmartPlaylistTarget, string>(SmartPlaylistTarget.Rating,Zalnodor.Properties.Resources.String_SmartPlaylistRule1_Favarite));
			firstKeyList.Add(new KeyValuePair<SmartPlaylistTarget, string>(SmartPlaylistTarget.Writer,Zalnodor.Properties.Resources.String_SmartPlaylistRule1_SongWriter));
			firstKeyList.Add(new KeyValuePair<SmartPlaylistTarget, string>(SmartPlaylistTarget.Composer,Zalnodor.Properties.Resources.String_SmartPlaylistRule1_Composer));
			firstKeyList.Add(new KeyValuePair<SmartPlaylistTarget, string>(SmartPlaylistTarget.RegistDate,Zalnodor.Properties.Resources.String_SmartPlaylistRule1_ResistrationDate));
			firstKeyList.Add(new KeyValuePair<SmartPlaylistTarget, string>(SmartPlaylistTarget.MadeDate,Zalnodor.Properties.Resources.String_SmartPlaylistRule1_CreationDate));
			firstKeyList.Add(new KeyValuePair<SmartPlaylistTarget, string>(SmartPlaylistTarget.Synchronized,Zalnodor.Properties.Resources.String_SmartPlaylistRule1_Synchronized));

			// DisplayMember and ValueMember are set before DataSource, so the binding picks up
			// "Key" as the value and "Value" as the text straight away.
			this.comboBoxFirstKey.DisplayMember = "Value";
			this.comboBoxFirstKey.ValueMember = "Key";
			this.comboBoxFirstKey.DataSource = firstKeyList;

			//初期値はArtist
			this.checkBoxUseCondition.Checked = true;
			// _initialized is still false here, so the SelectedIndexChanged handlers return early;
			// that is why the operator list and value inputs are built by the explicit calls that
			// follow.
			this.comboBoxFirstKey.SelectedValue = SmartPlaylistTarget.Artist;

			//条件コンボボックスと入力コントロールを初期化
			this.SetThirdKeyComboBoxList(SmartPlaylistTarget.Artist);
			// The cast reads the first operator of the Artist list that was just bound, Includes,
			// so the row starts as Artist / Includes with the text box visible.
			this.SetSecondKeyControl((SmartPlaylistTarget)this.comboBoxFirstKey.SelectedValue,
				(SmartPlaylistOperatorType)this.comboBoxThirdKey.SelectedValue);

			//コンボボックスのDrawItemで使うイベントハンドラの設定
			this.comboBoxSecondKey.DrawItem += new DrawItemEventHandler(comboBoxSecondKey_DrawItem);

			// From this point on, changes to the target and operator combos rebuild the dependent
			// controls through their handlers.
			_initialized = true;
		}

		/// <summary>
		/// 条件コンボボックスの項目を初期化
		/// </summary>
		/// <param name="keyId"></param>
		private void SetThirdKeyComboBoxList(SmartPlaylistTarget keyId)
		{
			//条件名コンボボックス生成
			List<KeyValuePair<SmartPlaylistOperatorType, string>> secondeKeyList = new List<KeyValuePair<SmartPlaylistOperatorType, string>>();
			// Each target gets only the operators that make sense for its value kind: text targets
			// get contains and equality, numeric targets get equality and ordering, FileSize gets
			// ordering only, and date targets also get the relative InDate and NotInDate. A target
			// with no case here gets an empty list.
			switch (keyId)
			{
				case SmartPlaylistTarget.Album:
				case SmartPlaylistTarget.Artist:
				case SmartPlaylistTarget.Genre:
				case SmartPlaylistTarget.Label:
				case SmartPlaylistTarget.Comment:
				case SmartPlaylistTarget.Writer:
				case SmartPlaylistTarget.Composer:
					secondeKeyList.Add(new KeyValuePair<SmartPlaylistOperatorType, string>(SmartPlaylistOperatorType.Includes, Zalnodor.Properties.Resources.String_SmartPlaylistRule3_Contains));
					secondeKeyList.Add(new KeyValuePair<SmartPlaylistOperatorType, string>(SmartPlaylistOperatorType.NotInclude, Zalnodor.Properties.Resources.String_SmartPlaylistRule3_NotContains));
					secondeKeyList.Add(new KeyValuePair<SmartPlaylistOperatorType, string>(SmartPlaylistOperatorType.Equal, Zalnodor.Properties.Resources.String_SmartPlaylistRule3_Is));
					secondeKeyList.Add(new KeyValuePair<SmartPlaylistOperatorType, string>(SmartPlaylistOperatorType.NotEqual, Zalnodor.Properties.Resources.String_SmartPlaylistRule3_IsNot));
					break;
				case SmartPlaylistTarget.FileSize:
					secondeKeyList.Add(new KeyValuePair<SmartPlaylistOperatorType, string>(SmartPlaylistOperatorType.GreaterThan, Zalnodor.Properties.Resources.String_SmartPlaylistRule3_GreaterThan));
					secondeKeyList.Add(new KeyValuePair<SmartPlaylistOperatorType, string>(SmartPlaylistOperatorType.LessThan, Zalnodor.Properties.Resources.String_SmartPlaylistRule3_LessThan));
					break;
				case SmartPlaylistTarget.TrackNo:
				case SmartPlaylistTarget.Year:
				case SmartPlaylistTarget.Duration:
				case SmartPlaylistTarget.SamplingRate:
				case SmartPlaylistTarget.BitRate:
				case SmartPlaylistTarget.Rating:
					secondeKeyList.Add(new KeyValuePair<SmartPlaylistOperatorType, string>(SmartPlaylistOperatorType.Equal, Zalnodor.Properties.Resources.String_SmartPlaylistRule3_Is));
					secondeKeyList.Add(new KeyValuePair<SmartPlaylistOperatorType, string>(SmartPlaylistOperatorType.NotEqual, Zalnodor.Properties.Resources.String_SmartPlaylistRule3_IsNot));
					secondeKeyList.Add(new KeyValuePair<SmartPlaylistOperatorType, string>(SmartPlaylistOperatorType.GreaterThan, Zalnodor.Properties.Resources.String_SmartPlaylistRule3_GreaterThan));
					secondeKeyList.Add(new KeyValuePair<SmartPlaylistOperatorType, string>(SmartPlaylistOperatorType.LessThan, Zalnodor.Properties.Resources.String_SmartPlaylistRule3_LessThan));
					break;
				case SmartPlaylistTarget.EncodeFormat:
					secondeKeyList.Add(new KeyValuePair<SmartPlaylistOperatorType, string>(SmartPlaylistOperatorType.Equal, Zalnodor.Properties.Resources.String_SmartPlaylistRule3_Is));
					secondeKeyList.Add(new KeyValuePair<SmartPlaylistOperatorType, string>(SmartPlaylistOperatorType.NotEqual, Zalnodor.Properties.Resources.String_SmartPlaylistRule3_IsNot));
					break;
				case SmartPlaylistTarget.RegistDate:
				case SmartPlaylistTarget.MadeDate:
				case SmartPlaylistTarget.Synchronized:
					secondeKeyList.Add(new KeyValuePair<SmartPlaylistOperatorType, string>(SmartPlaylistOperatorType.Equal, Zalnodor.Properties.Resources.String_SmartPlaylistRule3_Is));
					secondeKeyList.Add(new KeyValuePair<SmartPlaylistOperatorType, string>(SmartPlaylistOperatorType.NotEqual, Zalnodor.Properties.Resources.String_SmartPlaylistRule3_IsNot));
					secondeKeyList.Add(new KeyValuePair<SmartPlaylistOperatorType, string>(SmartPlaylistOperatorType.Before, Zalnodor.Properties.Resources.String_SmartPlaylistRule3_Before));
					secondeKeyList.Add(new KeyValuePair<SmartPlaylistOperatorType, string>(SmartPlaylistOperatorType.After, Zalnodor.Properties.Resources.String_SmartPlaylistRule3_After));
					secondeKeyList.Add(new KeyValuePair<SmartPlaylistOperatorType, string>(SmartPlaylistOperatorType.InDate, Zalnodor.Properties.Resources.String_SmartPlaylistRule3_InTheLast));
					secondeKeyList.Add(new KeyValuePair<SmartPlaylistOperatorType, string>(SmartPlaylistOperatorType.NotInDate, Zalnodor.Properties.Resources.String_SmartPlaylistRule3_NotInTheLast));
					break;
				case SmartPlaylistTarget.IMFound:
					secondeKeyList.Add(new KeyValuePair<SmartPlaylistOperatorType, string>(SmartPlaylistOperatorType.Equal, Zalnodor.Properties.Resources.String_SmartPlaylistRule3_Is));
					break;
			}

			// Clearing DataSource first drops the old items before the new list is bound; while
			// the list is empty the index is -1, which comboBoxThirdKey_SelectedIndexChanged
			// ignores.
			this.comboBoxThirdKey.DataSource = null;
			this.comboBoxThirdKey.DisplayMember = "Value";
			this.comboBoxThirdKey.ValueMember = "Key";
			this.comboBoxThirdKey.DataSource = secondeKeyList;
			// Tag records which target the current operator list was built for;
			// comboBoxFirstKey_SelectedIndexChanged compares against it to avoid rebuilding the
			// list, and so keeping the chosen operator, when the target has not changed.
			this.comboBoxThirdKey.Tag = keyId;
		}

		/// <summary>
		/// 入力コントロールの初期化
		/// </summary>
		/// <param name="keyId"></param>
		/// <param name="thirdKeyId"></param>
		private void SetSecondKeyControl(SmartPlaylistTarget keyId, SmartPlaylistOperatorType thirdKeyId)
		{
			// Shows the input control that fits the target and hides the others; the date-unit
			// pair is driven by the operator as well, and SetForthKeyControl keeps it in step with
			// later operator changes.
			switch ( keyId )
			{
				case SmartPlaylistTarget.Album:
				case SmartPlaylistTarget.Artist:
				case SmartPlaylistTarget.Genre:
				case SmartPlaylistTarget.TrackNo:
				case SmartPlaylistTarget.Label:
				case SmartPlaylistTarget.Year:
				case SmartPlaylistTarget.Comment:
				case SmartPlaylistTarget.Writer:
				case SmartPlaylistTarget.Composer:
					//文字列か数値入力ボックスを表示する
					this.textBoxSecondKeyString.Visible = true;
					// Every target of the outer case reaches InitializeStringTextBox, which
					// decides between free text, digits only or a date string and sets the default
					// text.
					switch (keyId)
					{
						case SmartPlaylistTarget.Album:
						case SmartPlaylistTarget.Artist:
						case SmartPlaylistTarget.Genre:
						case SmartPlaylistTarget.TrackNo:
						case SmartPlaylistTarget.Label:
						case SmartPlaylistTarget.Year:
						case SmartPlaylistTarget.Comment:
						case SmartPlaylistTarget.Writer:
						case SmartPlaylistTarget.Composer:
							//入力ボックスを初期化する
							this.InitializeStringTextBox(keyId);
							break;
					}
					this.textBoxNumberValue.Visible = false;
					this.labelUnit.Visible = false;
					this.comboBoxSecondKey.Visible = false;
					// Clearing the DataSource of the hidden selection combo also drops any list
					// left over from an earlier EncodeFormat or Synchronized choice.
					this.comboBoxSecondKey.DataSource = null;
					this.textBoxDuration.Visible = false;
					this.textBoxDate.Visible = false;
					this.comboBoxDate.Visible = false;
					this.starRatingButton.Visible = false;
					break;
					
                // FileSize starts at 0 with the MB unit label; InitializeNumericTextBox limits the
                // input to 5 characters.
                case SmartPlaylistTarget.FileSize:
					this.InitializeNumericTextBox(keyId);
					this.textBoxNumberValue.Text = "0";
					this.textBoxNumberValue.Visible = true;
					this.labelUnit.Text = Zalnodor.Properties.Resources.String_SmartPlaylistRule2_Uint_MB;
					this.labelUnit.Visible = true;
					this.textBoxSecondKeyString.Visible = false;
					this.textBoxSecondKeyString.Text = string.Empty;
					this.comboBoxSecondKey.Visible = false;
					this.comboBoxSecondKey.DataSource = null;
					this.textBoxDuration.Visible = false;
					this.textBoxDate.Visible = false;
					this.comboBoxDate.Visible = false;
					this.starRatingButton.Visible = false;
					break;
				case SmartPlaylistTarget.Duration:
					//Timpeスパンコントロールを表示
					this.textBoxDuration.IntegerNumber = 0;
					this.textBoxDuration.Visible = true;
					this.textBoxSecondKeyString.Visible = false;
					this.textBoxSecondKeyString.Text = string.Empty;
					this.textBoxNumberValue.Visible = false;
					this.labelUnit.Visible = false;
					this.comboBoxSecondKey.Visible = false;
					this.comboBoxSecondKey.DataSource = null;
					this.textBoxDate.Visible = false;
					this.comboBoxDate.Visible = false;
					this.starRatingButton.Visible = false;
					break;
				case SmartPlaylistTarget.SamplingRate:
					this.InitializeNumericTextBox(keyId);
					// SamplingRate starts at 44100 with the Hz label, and BitRate below starts at
					// 128 with the kbps label; both inputs share textBoxNumberValue and labelUnit.
					this.textBoxNumberValue.Text = "44100";
					this.textBoxNumberValue.Visible = true;
					this.labelUnit.Text = Zalnodor.Properties.Resources.String_SmartPlaylistRule2_Uint_Hz;
					this.labelUnit.Visible = true;
					this.textBoxSecondKeyString.Visible = false;
					this.textBoxSecondKeyString.Text = string.Empty;
					this.comboBoxSecondKey.Visible = false;
					this.comboBoxSecondKey.DataSource = null;
					this.textBoxDuration.Visible = false;
					this.textBoxDate.Visible = false;
					this.comboBoxDate.Visible = false;
					this.starRatingButton.Visible = false;
					break;
				case SmartPlaylistTarget.BitRate:
					this.InitializeNumericTextBox(keyId);
					this.textBoxNumberValue.Text = "128";
					this.textBoxNumberValue.Visible = true;
					this.labelUnit.Text = Zalnodor.Properties.Resources.String_SmartPlaylistRule2_Uint_kbps;
					this.labelUnit.Visible = true;
					this.textBoxSecondKeyString.Visible = false;
					this.textBoxSecondKeyString.Text = string.Empty;
					this.comboBoxSecondKey.Visible = false;
					this.comboBoxSecondKey.DataSource = null;
					this.textBoxDuration.Visible = false;
					this.textBoxDate.Visible = false;
					this.comboBoxDate.Visible = false;
					this.starRatingButton.Visible = false;
					break;
				case SmartPlaylistTarget.Rating:
					// A new Rating rule starts at the full five stars out of the NumberOfStars set
					// in InitializeComponent.
					this.starRatingButton.SelectedStars = 5;
					this.starRatingButton.Visible = true;
					this.textBoxSecondKeyString.Visible = false;
					this.textBoxSecondKeyString.Text = string.Empty;
					this.textBoxNumberValue.Visible = false;
					this.labelUnit.Visible = false;
					this.comboBoxSecondKey.Visible = false;
					this.comboBoxSecondKey.DataSource = null;
					this.textBoxDuration.Visible = false;
					this.textBoxDate.Visible = false;
					this.comboBoxDate.Visible = false;
					break;

				case SmartPlaylistTarget.EncodeFormat:
					this.comboBoxSecondKey.DataSource = null;
					// The four formats are listed in a fixed order, and their display text comes
					// from GetEncodeFormatName.
					List<KeyValuePair<SmartPlaylistSelectableValue, string>> encList =
						new List<KeyValuePair<SmartPlaylistSelectableValue, string>>();
					encList.Add(new KeyValuePair<SmartPlaylistSelectableValue, string>(
						SmartPlaylistSelectableValue.MP3, GetEncodeFormatName(
							SmartPlaylistSelectableValue.MP3)));
					encList.Add(new KeyValuePair<SmartPlaylistSelectableValue, string>(
						SmartPlaylistSelectableValue.WMA, GetEncodeFormatName(
							SmartPlaylistSelectableValue.WMA)));
					encList.Add(new KeyValuePair<SmartPlaylistSelectableValue, string>(
						SmartPlaylistSelectableValue.AAC, GetEncodeFormatName(
							SmartPlaylistSelectableValue.AAC)));
					encList.Add(new KeyValuePair<SmartPlaylistSelectableValue, string>(
						SmartPlaylistSelectableValue.WAV, GetEncodeFormatName(
							SmartPlaylistSelectableValue.WAV)));

					this.comboBoxSecondKey.DisplayMember = "Value";
					this.comboBoxSecondKey.ValueMember = "Key";
					this.comboBoxSecondKey.DataSource = encList;
					this.comboBoxSecondKey.Visible = true;
					// Tag keeps the target and operator pair that this list belongs to.
					this.comboBoxSecondKey.Tag = new AutoplaylistThirdKeySubData(keyId, thirdKeyId);
					// With DrawMode.Normal the combo paints its own items, so the
					// comboBoxSecondKey_DrawItem handler attached in InitilaizeControls is not
					// called for this list.
					this.comboBoxSecondKey.DrawMode = DrawMode.Normal;
					this.textBoxSecondKeyString.Visible = false;
					this.textBoxSecondKeyString.Text = string.Empty;
					this.textBoxNumberValue.Visible = false;
					this.labelUnit.Visible = false;
					this.textBoxDuration.Visible = false;
					this.textBoxDate.Visible = false;
					this.comboBoxDate.Visible = false;
					this.starRatingButton.Visible = false;
					break;
				case SmartPlaylistTarget.RegistDate:
				case SmartPlaylistTarget.MadeDate:
				case SmartPlaylistTarget.Synchronized:
					//日付入力用に文字列入力ボックスを初期化しておく
					this.InitializeStringTextBox(keyId);
					if (keyId == SmartPlaylistTarget.Synchronized)
					{
						// Synchronized equality rules compare against one fixed choice, so the
						// combo gets a one-item list; the date targets have no list at all.
						this.comboBoxSecondKey.DataSource = null;
						List<KeyValuePair<SmartPlaylistSelectableValue, string>> yesNoList =
							new List<KeyValuePair<SmartPlaylistSelectableValue, string>>();
						yesNoList.Add(new KeyValuePair<SmartPlaylistSelectableValue, string>(
							SmartPlaylistSelectableValue.Enabled, Zalnodor.Properties.Resources.String_SmartPlaylistRule2_Synchronized));

						this.comboBoxSecondKey.DisplayMember = "Value";
						this.comboBoxSecondKey.ValueMember = "Key";
						this.comboBoxSecondKey.DataSource = yesNoList;
					}
					else
					{
						this.comboBoxSecondKey.DataSource = null;
					}
					//条件の種類別表示
					switch (thirdKeyId)
					{
						// Relative operators show the number and unit pair; for Synchronized with
						// Equal or NotEqual, the one-item combo replaces the text box; any other
						// operator, such as Before or After, uses the date text box.
						case SmartPlaylistOperatorType.InDate:
						case SmartPlaylistOperatorType.NotInDate:
							this.textBoxDate.Visible = true;
							this.comboBoxDate.Visible = true;
							this.comboBoxSecondKey.Visible = false;
							break;
						case SmartPlaylistOperatorType.Equal:
						case SmartPlaylistOperatorType.NotEqual:
							this.textBoxSecondKeyString.Visible = keyId != SmartPlaylistTarget.Synchronized;
							this.comboBoxSecondKey.Visible = keyId == SmartPlaylistTarget.Synchronized;
							break;
						default:
							this.textBoxSecondKeyString.Visible = true;
							this.comboBoxSecondKey.Visible = false;
							break;
					}
					// The numeric, unit, duration and rating inputs never apply to the date
					// targets, so they are hidden whatever operator is chosen.
					this.textBoxNumberValue.Visible = false;
					this.labelUnit.Visible = false;
					this.textBoxDuration.Visible = false;
					this.starRatingButton.Visible = false;
					break;
			}
		}

		/// <summary>
		/// 4番目の条件に入力するコントロールを初期化します
		/// </summary>
		/// <param name="firtstKeyId"></param>
		/// <param name="thirdKeyId"></param>
		private void SetForthKeyControl(SmartPlaylistTarget firtstKeyId, SmartPlaylistOperatorType thirdKeyId)
		{
			// Acts only on the three date targets; for any other target an operator change leaves
			// the value inputs as they are.
			switch (firtstKeyId)
			{
				case SmartPlaylistTarget.RegistDate:
				case SmartPlaylistTarget.MadeDate:
				case SmartPlaylistTarget.Synchronized:
					switch (thirdKeyId)
					{
						case SmartPlaylistOperatorType.InDate:
						case SmartPlaylistOperatorType.NotInDate:
							//日付ドロップダウン
							List<KeyValuePair<SmartPlaylistDateUnit, string>> dateList = new List<KeyValuePair<SmartPlaylistDateUnit, string>>();
							// The unit list is rebound on each switch to a relative operator, with
							// Day first, and the count is reset to 1; together the default means
							// "within the last 1 day".
							dateList.Add(new KeyValuePair<SmartPlaylistDateUnit, string>(SmartPlaylistDateUnit.Day, Zalnodor.Properties.Resources.String_SmartPlaylistRule3_Days));
							dateList.Add(new KeyValuePair<SmartPlaylistDateUnit, string>(SmartPlaylistDateUnit.Week, Zalnodor.Properties.Resources.String_SmartPlaylistRule3_Weeks));
							dateList.Add(new KeyValuePair<SmartPlaylistDateUnit, string>(SmartPlaylistDateUnit.Month, Zalnodor.Properties.Resources.String_SmartPlaylistRule3_Months));
							this.comboBoxDate.DisplayMember = "Value";
							this.comboBoxDate.ValueMember = "Key";
							this.comboBoxDate.DataSource = dateList;
							this.textBoxDate.Text = "1";
							//コントロールの表示
							this.comboBoxDate.Visible = true;
							this.textBoxDate.Visible = true;
							this.comboBoxSecondKey.Visible = false;
							this.textBoxSecondKeyString.Visible = false;
							break;
						case SmartPlaylistOperatorType.Equal:
						case SmartPlaylistOperatorType.NotEqual:
							// Synchronized equality has nothing to type, only the fixed choice,
							// whereas the date targets compare with a typed date.
							if (firtstKeyId == SmartPlaylistTarget.Synchronized)
							{
								this.textBoxSecondKeyString.Visible = false;
								this.comboBoxSecondKey.Visible = true;
							}
							else
							{
								this.textBoxSecondKeyString.Visible = true;
								this.comboBoxSecondKey.Visible = false;
							}
							this.comboBoxDate.Visible = false;
							this.textBoxDate.Visible = false;
							break;
						default:
							this.textBoxSecondKeyString.Visible = true;
							this.comboBoxDate.Visible = false;
							this.textBoxDate.Visible = false;
							this.comboBoxSecondKey.Visible = false;
							break;
					}
					break;
			}
		}

		/// <summary>
		///「追加」ボタンが押されたら条件追加イベント生成
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonAdd_Click(object sender, EventArgs e)
		{
			// The event carries Position so the host knows which row to insert after; the row does
			// not add anything itself.
			if (_conditionCountChanged != null)
			{
				ConditionCountChangedEventArgs ccc =
					new ConditionCountChangedEventArgs(this.Position,
						ConditionCountChangedTypes.Add);

				//イベントの発行
				_conditionCountChanged(ccc);
			}
		}

		/// <summary>
		/// 「削除」ボタンが押されたら条件削除イベント生成
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonDelete_Click(object sender, EventArgs e)
		{
			// As with add, the host receives this row's Position and decides whether and how to
			// remove it.
			if (_conditionCountChanged != null)
			{
				ConditionCountChangedEventArgs ccc =
					new ConditionCountChangedEventArgs(this.Position,
						ConditionCountChangedTypes.Delete);

				//イベントの発行
				_conditionCountChanged(ccc);
			}
		}

		/// <summary>
		/// ターゲットが変った時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void comboBoxFirstKey_SelectedIndexChanged(object sender, EventArgs e)
		{
			//初期化中なら処理を実行しない
			if (!_initialized)
			{
				// Skips the changes that DataSource binding raises during InitilaizeControls, when
				// comboBoxThirdKey.Tag has not been set yet.
				return;
			}

			//SelectedIndexが負の値の場合は、処理を行わない
			if (this.comboBoxFirstKey.SelectedIndex < 0)
			{
				// An index of -1 occurs while the list is empty or being rebound, and the
				// SelectedItem cast below needs a real item.
				return;
			}
			
			//選択されたターゲットコンボボックスを取得
			KeyValuePair<SmartPlaylistTarget, string> firstKey = 
				(KeyValuePair<SmartPlaylistTarget, string>)this.comboBoxFirstKey.SelectedItem;

			//条件コンボボックスを考慮して初期化
			SmartPlaylistTarget oldKeyType = (SmartPlaylistTarget)this.comboBoxThirdKey.Tag;
			// If the same target is selected again, for example when SetRule sets the current
			// target, the operator list is kept, so the current operator choice survives.
			if (firstKey.Key != oldKeyType)
			{
				SetThirdKeyComboBoxList(firstKey.Key);
				// After a rebuild the first operator is selected explicitly, so the value inputs
				// below are set up for a defined operator.
				this.comboBoxThirdKey.SelectedIndex = 0;
			}

			//選択されたコンボボックスの種類から入力コントロールを初期化
			this.SetSecondKeyControl(
				firstKey.Key,
				(SmartPlaylistOperatorType)this.comboBoxThirdKey.SelectedValue);
		}

		/// <summary>
		/// 条件名が変った時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void comboBoxThirdKey_SelectedIndexChanged(object sender, EventArgs e)
		{
			//初期化中なら処理を実行しない
			if (!_initialized)
			{
				return;
			}

			//SelectedIndexが負の値の場合は、処理を行わない
			if (this.comboBoxThirdKey.SelectedIndex < 0)
			{
				return;
			}
			KeyValuePair<SmartPlaylistOperatorType, string> thirdkey = 
				(KeyValuePair<SmartPlaylistOperatorType, string>)this.comboBoxThirdKey.SelectedItem;
			// The target is read from the other combo because only the operator changed;
			// SetForthKeyControl then adjusts the date inputs for date targets.
			SmartPlaylistTarget firstKeyType = (SmartPlaylistTarget)this.comboBoxFirstKey.SelectedValue;
			AutoplaylistThirdKeySubData thirdKeyData =
				new AutoplaylistThirdKeySubData(firstKeyType, thirdkey.Key);

			//選択されたコンボボックスの種類から4番目の条件を初期化
			this.SetForthKeyControl(firstKeyType, thirdkey.Key);
		}

		/// <summary>
		/// ターゲットコンボボックスにフォーカスが移った時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void comboBoxFirstKey_Enter(object sender, EventArgs e)
		{
			
		}

		/// <summary>
		/// 条件使用チェックボックスにフォーカスが移った時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void checkBoxUseCondition_Enter(object sender, EventArgs e)
		{
			
		}

		/// <summary>
		/// 条件グループにスマートプレイリストルールをセットします
		/// </summary>
		/// <param name="rule"></param>
		public void SetRule(SmartPlaylistRuleRecord rule)
		{
			// The order matters: setting the target and then the operator fires the change
			// handlers, which rebuild the lists and reset the inputs to defaults, so the stored
			// value must be written after both.
			this.checkBoxUseCondition.Checked = rule.UseCondition;
			// If the target differs from the current one, the handler rebuilds the operator list,
			// selects its first item and calls SetSecondKeyControl.
			this.comboBoxFirstKey.SelectedValue = rule.Target;
			// Setting the operator fires comboBoxThirdKey_SelectedIndexChanged, which for date
			// targets binds the unit list that comboBoxDate.SelectedValue relies on further down.
			this.comboBoxThirdKey.SelectedValue = rule.Operator;
			switch (rule.Target)
			{
				case SmartPlaylistTarget.Album:
				case SmartPlaylistTarget.Artist:
				case SmartPlaylistTarget.Genre:
				case SmartPlaylistTarget.Label:
				case SmartPlaylistTarget.Comment:
				case SmartPlaylistTarget.Writer:
				case SmartPlaylistTarget.Composer:
					// InitializeStringTextBox resets the text and reloads the autocomplete words
					// before the stored text is put in.
					InitializeStringTextBox(rule.Target);
					this.textBoxSecondKeyString.Text = rule.Value;
					break;
				case SmartPlaylistTarget.Year:
				case SmartPlaylistTarget.TrackNo:
					InitializeStringTextBox(rule.Target);
					this.textBoxSecondKeyString.Text = rule.Value;
					break;
				case SmartPlaylistTarget.BitRate:
				case SmartPlaylistTarget.FileSize:
				case SmartPlaylistTarget.SamplingRate:
					InitializeNumericTextBox(rule.Target);
					this.textBoxNumberValue.Text = rule.Value;
					break;
				case SmartPlaylistTarget.Duration:
					// int.Parse throws on a non-numeric Value, so a Duration rule needs the
					// integer string that GetRule writes.
					this.textBoxDuration.IntegerNumber = int.Parse(rule.Value);
					break;
				case SmartPlaylistTarget.RegistDate:
				case SmartPlaylistTarget.MadeDate:
				case SmartPlaylistTarget.Synchronized:
					InitializeStringTextBox(rule.Target);
					switch (rule.Operator)
					{
						case SmartPlaylistOperatorType.InDate:
						case SmartPlaylistOperatorType.NotInDate:
							// For relative rules Value holds the count, for example "3", and
							// DateUnit holds the unit selected from the list that
							// SetForthKeyControl bound.
							this.textBoxDate.Text = rule.Value;
							this.comboBoxDate.SelectedValue = rule.DateUnit;
							break;
						default:
							// "-" is the marker that GetRule writes for Synchronized equality
							// rules; in that case, and when there is no value, the hidden text box
							// is given today's date instead.
							if (string.IsNullOrEmpty(rule.Value) || rule.Value == "-")
							{
								this.textBoxSecondKeyString.Text = System.DateTime.Now.ToShortDateString();
							}
							else
							{
								this.textBoxSecondKeyString.Text = rule.Value;
							}
							break;
					}
					break;
				case SmartPlaylistTarget.Rating:
					// The star count is stored as its decimal string, for example "4", and parsed
					// back here.
					this.starRatingButton.SelectedStars = int.Parse(rule.Value);
					break;
				case SmartPlaylistTarget.EncodeFormat:
				case SmartPlaylistTarget.IMFound:
					// Value holds an enum member name, as GetRule writes it with ToString, so
					// Enum.Parse turns, for example, "MP3" back into the enum value for the combo.
					this.comboBoxSecondKey.SelectedValue = (SmartPlaylistSelectableValue)Enum.Parse(typeof(SmartPlaylistSelectableValue), rule.Value);
					break;
			}
			// The Checked assignment above does not fire CheckedChanged when the value is
			// unchanged, so the Enabled states are refreshed explicitly here.
			UpdateUseRuleEnebled();
		}

		/// <summary>
		/// 条件グループからスマートプレイリストルールを取得します
		/// </summary>
		/// <returns></returns>
		public SmartPlaylistRuleRecord GetRule()
		{
			// Builds a new record on every call; target and operator come from the combo values,
			// and Value is always written as a string whose meaning depends on the target.
			SmartPlaylistRuleRecord record = new SmartPlaylistRuleRecord();
			record.UseCondition = this.checkBoxUseCondition.Checked;
			record.Target = (SmartPlaylistTarget)this.comboBoxFirstKey.SelectedValue;
			record.Operator = (SmartPlaylistOperatorType)this.comboBoxThirdKey.SelectedValue;
			
			switch (record.Target)
			{
				case SmartPlaylistTarget.Album:
				case SmartPlaylistTarget.Artist:
				case SmartPlaylistTarget.Genre:
				case SmartPlaylistTarget.Label:
				case SmartPlaylistTarget.Comment:
				case SmartPlaylistTarget.Writer:
				case SmartPlaylistTarget.Composer:
					record.Value = this.textBoxSecondKeyString.Text;
					break;
				case SmartPlaylistTarget.TrackNo:
				case SmartPlaylistTarget.Year:
					// ToInteger comes from the custom text box; any negative result is stored as
					// 0, so for example -1 is written as "0".
					int intValue = textBoxSecondKeyString.ToInteger();
					if( intValue < 0 )
					{
						intValue = 0;
					}
					record.Value = intValue.ToString();
					break;
				case SmartPlaylistTarget.BitRate: 
				case SmartPlaylistTarget.FileSize: 
				case SmartPlaylistTarget.SamplingRate:
					 // The same clamping applies to bit rate, file size and sampling rate: values
					 // below 0 are stored as "0", and other values are stored unchanged.
					 int numValue = textBoxNumberValue.ToInteger();
					 if( numValue < 0 )
					 {
						 numValue = 0;
					 }
					record.Value = numValue.ToString();
					break;
				case SmartPlaylistTarget.Duration: 
					record.Value = this.textBoxDuration.IntegerNumber.ToString();
					break;
				case SmartPlaylistTarget.RegistDate:
				case SmartPlaylistTarget.MadeDate:
				case SmartPlaylistTarget.Synchronized:
					SmartPlaylistOperatorType thirdType = (SmartPlaylistOperatorType)this.comboBoxThirdKey.SelectedValue;
					switch (thirdType)
					{
						case SmartPlaylistOperatorType.InDate:
						case SmartPlaylistOperatorType.NotInDate:
							//日付の種類を取得
							record.DateUnit = (SmartPlaylistDateUnit)this.comboBoxDate.SelectedValue;
							//日付の取得
							int dateMax = this.textBoxDate.ToInteger();
							// A negative count is stored as "0"; otherwise the count is capped per
							// unit, for example 150000 days becomes 99999 and 12000 months becomes
							// 9999.
							if (dateMax < 0)
							{
								record.Value = "0";
							}
							else
							{
								switch (record.DateUnit)
								{
									case SmartPlaylistDateUnit.Day:
										if (dateMax > 99999)
										{
											dateMax = 99999;
										}
										break;
									case SmartPlaylistDateUnit.Week:
										if (dateMax > 99999)
										{
											dateMax = 99999;
										}
										break;
									case SmartPlaylistDateUnit.Month:
										if (dateMax > 9999)
										{
											dateMax = 9999;
										}
										break;
								}
								record.Value = dateMax.ToString();
							}
							break;
						default:
							// Synchronized equality rules have no value to store, so the "-"
							// marker and DateUnit.None are written, and the break leaves the
							// switch before the date check.
							if (record.Target == SmartPlaylistTarget.Synchronized)
							{
								if (thirdType == SmartPlaylistOperatorType.Equal || thirdType == SmartPlaylistOperatorType.NotEqual)
								{
									record.Value = "-";
									record.DateUnit = SmartPlaylistDateUnit.None;
									break;
								}
							}
							//正しい日付文字列であること
							string dateFormat = this.textBoxSecondKeyString.ToDateTimeFormatString();
							// When the text is not a readable date, today's short date is stored
							// instead, so Value always holds a date string for these operators.
							if (dateFormat == null)
							{
								record.Value = System.DateTime.Today.ToShortDateString();
							}
							else
							{
								record.Value = this.textBoxSecondKeyString.Text;
							}
							record.DateUnit = SmartPlaylistDateUnit.None;
							break;
					}
					break;

				case SmartPlaylistTarget.EncodeFormat:
				case SmartPlaylistTarget.IMFound:
					// The enum member name is stored, for example "WAV", which is the form SetRule
					// passes to Enum.Parse.
					record.Value = ((SmartPlaylistSelectableValue)this.comboBoxSecondKey.SelectedValue).ToString();
					break;
				case SmartPlaylistTarget.Rating: 
					record.Value = this.starRatingButton.SelectedStars.ToString();
					break;
			}
			return record;
		}

		/// <summary>
		/// テキストボックスの初期化
		/// </summary>
		/// <param name="ruleKey"></param>
		private void InitializeStringTextBox(SmartPlaylistTarget ruleKey)
		{
			// Configures the shared text box for the target: text targets allow 255 characters and
			// may get autocomplete words, TrackNo and Year accept digits only, and date targets
			// take a date string.
			switch (ruleKey)
			{
				case SmartPlaylistTarget.Album:
				case SmartPlaylistTarget.Artist:
				case SmartPlaylistTarget.Genre:
				case SmartPlaylistTarget.Label:
				case SmartPlaylistTarget.Comment:
				case SmartPlaylistTarget.Writer:
				case SmartPlaylistTarget.Composer:
					// Old suggestions are cleared first, so words for one target are never offered
					// for another.
					ResetAutoCompleteMode();
					//文字列に設定
					this.textBoxSecondKeyString.OnlyNumber = false;
					this.textBoxSecondKeyString.MaxLength = 255;
					this.textBoxSecondKeyString.Text = string.Empty;
					switch (ruleKey)
					{
						case SmartPlaylistTarget.Album:
						case SmartPlaylistTarget.Artist:
						case SmartPlaylistTarget.Genre:
						case SmartPlaylistTarget.Label:
						case SmartPlaylistTarget.Writer:
						case SmartPlaylistTarget.Composer:
							// Comment is left out of this inner switch, so comment rules keep
							// autocomplete switched off.
							this.SetAutoCompleteData(ruleKey);
							break;
					}
					break;
				case SmartPlaylistTarget.TrackNo:
					ResetAutoCompleteMode();
					//数値のみの文字列に設定
					this.textBoxSecondKeyString.OnlyNumber = true;
					this.textBoxSecondKeyString.MaxLength = 3;
					// Track numbers are limited to three digits and start at "1".
					this.textBoxSecondKeyString.Text = "1";
					break;
				case SmartPlaylistTarget.Year:
					ResetAutoCompleteMode();
					//数値のみの文字列に設定
					this.textBoxSecondKeyString.OnlyNumber = true;
					// The text is cleared and then filled with the current year, so a new Year
					// rule starts at this year, limited to four digits.
					this.textBoxSecondKeyString.MaxLength = 4;
					this.textBoxSecondKeyString.Text = string.Empty;
					if (string.IsNullOrEmpty(this.textBoxSecondKeyString.Text))
					{
						this.textBoxSecondKeyString.Text = System.DateTime.Now.Year.ToString();
					}
					break;
				case SmartPlaylistTarget.RegistDate:
				case SmartPlaylistTarget.MadeDate:
				case SmartPlaylistTarget.Synchronized:
					ResetAutoCompleteMode();
					//文字列に設定
					this.textBoxSecondKeyString.OnlyNumber = false;
					this.textBoxSecondKeyString.MaxLength = 255;
					// Five characters match the 99999 cap that GetRule applies to day and week
					// counts.
					this.textBoxDate.MaxLength = 5;
					this.textBoxSecondKeyString.Text = System.DateTime.Now.ToShortDateString();
					break;
			}
		}
		/// <summary>
		/// 数値入力ボックスの初期化
		/// </summary>
		/// <param name="ruleKey"></param>
		private void InitializeNumericTextBox(SmartPlaylistTarget ruleKey)
		{
			// Only the length is limited here; the default text and unit label are set by
			// SetSecondKeyControl, and negative values are clamped in GetRule.
			switch (ruleKey)
			{
				case SmartPlaylistTarget.BitRate:
					//Bitrateは最大4桁
					this.textBoxNumberValue.MaxLength = 4;
					break;
				case SmartPlaylistTarget.FileSize:
				case SmartPlaylistTarget.SamplingRate:
					//FileSizeは最大5桁
					this.textBoxNumberValue.MaxLength = 5;
					break;
			}
		}
		
		/// <summary>
		/// オートコンプリート用データの取得
		/// </summary>
		/// <param name="targetKey"></param>
		/// <returns></returns>
		private List<string> AutoCompleteDataRequestEvent(SmartPlaylistTarget targetKey)
		{
			// Returns null when there is no subscriber or when the subscriber leaves
			// AutoCompleteDataList unset; callers treat null as "no suggestions".
			List<string> list = null;
			if (this._autoCompleteDataRequested != null)
			{
				//イベントオブジェクト作成
				SmartPlaylistAutoCompleteDataRequestEventArgs args =
					new SmartPlaylistAutoCompleteDataRequestEventArgs(targetKey);
				//イベントの発行
				this._autoCompleteDataRequested(this, args);
				// The handler runs synchronously, so the list is read back from the same args
				// object right after the invocation.
				list = args.AutoCompleteDataList;
			}

			return list;
		}

		/// <summary>
		/// オートコンプリートデータを設定する
		/// </summary>
		/// <param name="targetKey"></param>
		private void SetAutoCompleteData(SmartPlaylistTarget targetKey)
		{
			//オートコンプリート用の文字配列を取得イベントの発行
			List<string> list = AutoCompleteDataRequestEvent(targetKey);
			//文字配列が取得できた場合にはオートコンプリートの設定を行う
			//できなかった場合にはオートコンプリートを無効にしておく
			if (list != null)
			{
				// テキストボックスの入力自動補完機能を利用 
				AutoCompleteStringCollection col = new AutoCompleteStringCollection();
				// The list is copied into a new collection on each call, and that collection
				// replaces the previous custom source.
				col.AddRange(list.ToArray());
				this.textBoxSecondKeyString.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
				this.textBoxSecondKeyString.AutoCompleteSource = AutoCompleteSource.CustomSource;
				this.textBoxSecondKeyString.AutoCompleteCustomSource = col;
			}
			else
			{
				this.ResetAutoCompleteMode();
			}
		}

		/// <summary>
		/// オートコンプリートを無効にする
		/// </summary>
		private void ResetAutoCompleteMode()
		{
			// The properties are touched only when autocomplete is on, so repeated resets do
			// nothing.
			if (this.textBoxSecondKeyString.AutoCompleteMode != AutoCompleteMode.None)
			{
				this.textBoxSecondKeyString.AutoCompleteMode = AutoCompleteMode.None;
				this.textBoxSecondKeyString.AutoCompleteCustomSource = null;
			}
		}

		/// <summary>
		/// オートコンプリート用の設定を行います
		/// </summary>
		public void InitlializeAutoComplete()
		{
			// In the constructor no handler can be attached yet, so the Artist setup made there
			// had no words; calling this after subscribing to AutoCompleteDataRequested requests
			// them again for Artist.
			SetAutoCompleteData(SmartPlaylistTarget.Artist);
		}

		/// <summary>
		/// コンボボックスのアイテム描画
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void comboBoxSecondKey_DrawItem(object sender, DrawItemEventArgs e)
		{
			//該当アイテムの判定
			if (e.Index < 0)
			{
				// A negative index is raised for an empty selection, which has no item to draw.
				return;
			}
			//標準の描画を使用
			e.DrawBackground();
			//イメージリストの描画に使用できるサイズをコンボボックスの高さから決定
			int imageSize = comboBoxSecondKey.ItemHeight - 2;
			//文字列の描画時の色指定
			Brush brush = null;
			// Text colour follows the item state in priority order: disabled gray, then selected
			// white, then the control's ForeColor.
			if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled)
			{
				//無効アイテムは文字をグレィで描画
				brush = new SolidBrush(SystemColors.GrayText);
			}
			else if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
			{
				//選択アイテムは文字を白色描画
				brush = new SolidBrush(Color.White);
			}
			else
			{
				//コントロールの設定に従って文字を描画
				brush = new SolidBrush(this.ForeColor);
			}
			// Items are the KeyValuePair entries bound in SetSecondKeyControl; only the display
			// string is drawn as text.
			KeyValuePair<SmartPlaylistSelectableValue, string> value
				= (KeyValuePair<SmartPlaylistSelectableValue, string>)this.comboBoxSecondKey.Items[e.Index];
			Image icon = null;
			if (null != _imageList)
			{
				// Icons match items by index, so an image list shorter than the item list leaves
				// the later items without an icon.
				if (_imageList.Items.Count > e.Index)
				{
					//イメージを取得
					icon = _imageList.Items[e.Index].IconImage;
				}
			}

			//文字列
			StringFormat sFormat = new StringFormat();
			sFormat.Alignment = StringAlignment.Near;
			sFormat.LineAlignment = StringAlignment.Center;
			// The text starts after the icon area: with an ItemHeight of 18, imageSize is 16, so
			// the text begins 20 pixels from the item's left edge.
			Rectangle newRect = new Rectangle(e.Bounds.X + imageSize + 4, e.Bounds.Y,
				e.Bounds.Width, e.Bounds.Height);
			e.Graphics.DrawString(value.Value, this.Font, brush, newRect, sFormat);
			//画像の描画
			//画像の描画位置の計算
			if (icon != null)
			{
				Rectangle iconRect = Rectangle.Empty;
				if (icon.Width != icon.Height)
				{
					//サイズ変更で左上によってしまうための額縁
					int offset = imageSize / 2;
					//幅が大きい場合
					if (icon.Width > icon.Height)
					{
						//縦横比に合わせて縮小
						float ratio = (float)imageSize / icon.Width;
						int newheight = (int)(icon.Height * ratio);
						iconRect = new Rectangle(e.Bounds.X + 2,
							e.Bounds.Y + 1 + offset - newheight / 2,
							imageSize - 1, newheight - 1);
					}
					else
					{
						//縦横比に合わせて縮小
						float ratio = (float)imageSize / icon.Height;
						int newwidth = (int)(icon.Width * ratio);
						iconRect = new Rectangle(e.Bounds.X + 2 + newwidth + 1 - newwidth / 2,
							imageSize, newwidth - 1, imageSize - 1);
					}
				}
				else
				{
					// Square icons fill the icon area at one pixel in from the item's top-left,
					// for example 15×15 when imageSize is 16.
					iconRect = new Rectangle(e.Bounds.X + 2, e.Bounds.Y + 1, imageSize - 1, imageSize - 1);
				}

				//アイコンの描画
				e.Graphics.DrawImage(icon, iconRect);
			}

			// The brush is created anew for each item, so it is disposed here, after both text and
			// icon are drawn.
			brush.Dispose();
			//コントロールのフォーカス矩形表示
			e.DrawFocusRectangle();
		}

		/// <summary>
		/// オーディオ形式名の取得
		/// </summary>
		/// <param name="encType"></param>
		/// <returns></returns>
		public static string GetEncodeFormatName(SmartPlaylistSelectableValue encType)
		{
			// Returns null for any value other than the four audio formats, because no case
			// assigns it.
			string encodeFormatString = null;

			switch (encType)
			{
				case SmartPlaylistSelectableValue.MP3:
					encodeFormatString = Zalnodor.Properties.Resources.String_SmartPlaylistRule2_MP3;
					break;
				case SmartPlaylistSelectableValue.WMA:
					encodeFormatString = Zalnodor.Properties.Resources.String_SmartPlaylistRule2_WMA;
					break;
				case SmartPlaylistSelectableValue.WAV:
					encodeFormatString = Zalnodor.Properties.Resources.String_SmartPlaylistRule2_WAV;
					break;
				case SmartPlaylistSelectableValue.AAC:
					encodeFormatString = Zalnodor.Properties.Resources.String_SmartPlaylistRule2_AAC;
					break;
			}

			return encodeFormatString;
		}

		/// <summary>
		/// 条件使用チェックボックスの状態が変った時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void checkBoxUseCondition_CheckedChanged(object sender, EventArgs e)
		{
			// Checking or unchecking the box enables or disables the rule's inputs as a group.
			UpdateUseRuleEnebled();
		}

		/// <summary>
		/// 条件の使用を確認してすべてのコンポーネントのEnabledを変更する
		/// </summary>
		private void UpdateUseRuleEnebled()
		{
			foreach (Control control in this.Controls)
			{
				// Controls are skipped by comparing Name, so the checkbox and the add and delete
				// buttons stay enabled and a disabled rule can still be switched back on, added
				// after or deleted.
				if (control.Name != this.checkBoxUseCondition.Name
					&& control.Name != this.buttonAdd.Name
					&& control.Name != this.buttonDelete.Name)
				{
					// Hidden controls are enabled or disabled as well, so they are already in the
					// right state when SetSecondKeyControl later shows them.
					control.Enabled = this.checkBoxUseCondition.Checked;
				}
			}
		}

		/// <summary>
		/// 音楽ナビゲータのカテゴリ名を取得する
		/// </summary>
		/// <param name="categoryType"></param>
		/// <returns></returns>
		public static string GetSoundNavigatorCategory(SmartPlaylistSelectableValue categoryType)
		{
			//サウンドナビゲーションシミュレーションカテゴリ
			string category = null;
			// The four named categories map to localized strings; any other value falls back to
			// its enum member name, so the result is never null.
			switch (categoryType)
			{
				case SmartPlaylistSelectableValue.Soft:
					category = Zalnodor.Properties.Resources.String_SmartPlaylistRule2_Soft;
					break;
				case SmartPlaylistSelectableValue.Standard:
					category = Zalnodor.Properties.Resources.String_SmartPlaylistRule2_Standard;
					break;
				case SmartPlaylistSelectableValue.Urban:
					category = Zalnodor.Properties.Resources.String_SmartPlaylistRule2_Urban;
					break;
				case SmartPlaylistSelectableValue.Powerful:
					category = Zalnodor.Properties.Resources.String_SmartPlaylistRule2_Powerful;
					break;
				default:
					category = categoryType.ToString();
					break;
			}

			return category;
		}

		#endregion

	}
}
