namespace Plugin.UI.QueryAnalyser
{
    using System;
    using System.Windows.Forms;

    using ICSharpCode.TextEditor;

    using Dalbetra.Windows.Forms;

    public partial class QueryDocument
    {
        /// <summary>
        /// Component list.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// SQL query text editor.
        /// </summary>
        private TextEditorControl textEditor;

        /// <summary>
        /// Top toolstrip container.
        /// </summary>
        private ToolStrip toolStripTop;

        /// <summary>
        /// Toolbutton open file;
        /// </summary>
        private ToolStripButton toolOpen;

        /// <summary>
        /// Toolbutton save file;
        /// </summary>
        private ToolStripButton toolSave;

        /// <summary>
        /// Open file dialog.
        /// </summary>
        private OpenFileDialog openFileDialog;

        /// <summary>
        /// Save file dialog.
        /// </summary>
        private SaveFileDialog saveFileDialog;

        /// <summary>
        /// Splitter control.
        /// </summary>
        private Splitter splitterMain;

        /// <summary>
        /// Toolstrip separator.
        /// </summary>
        private ToolStripSeparator toolStripSeparator1;

        /// <summary>
        /// Toolbutton run query.
        /// </summary>
        private ToolStripButton toolButtonRun;

        /// <summary>
        /// Toolbutton stop query.
        /// </summary>
        private ToolStripButton toolButtonStop;

        /// <summary>
        /// Toolbutton parse query.
        /// </summary>
        private ToolStripButton toolButtonParse;

        /// <summary>
        /// Toolstrip separator.
        /// </summary>
        private ToolStripSeparator toolStripSeparator2;

        /// <summary>
        /// Toobutton select result output option.
        /// </summary>
        private ToolStripButton toolButtonResultToText;

        /// <summary>
        /// Toolbutton select result output option.
        /// </summary>
        private ToolStripButton toolButtonResultToGrid;

        /// <summary>
        /// Toolbutton select result output option.
        /// </summary>
        private ToolStripButton toolButtonResultToFile;

        /// <summary>
        /// Toolstrip separator.
        /// </summary>
        private ToolStripSeparator toolStripSeparator3;

        /// <summary>
        /// Toolbutton toggle select comment.
        /// </summary>
        private ToolStripButton toolButtonToggleComment;

        /// <summary>
        /// Panel bottom.
        /// </summary>
        private Panel panelBottom;

        /// <summary>
        /// Textbox input messages.
        /// </summary>
        private TextEditorControl textMessages;

        /// <summary>
        /// Tabstrip used for switching results and messages.
        /// </summary>
        private TabStrip tabStripBottom;

        /// <summary>
        /// Tabstrip button.
        /// </summary>
        private TabStripButton tabStripButtonResults;

        /// <summary>
        /// Tabstrip button.
        /// </summary>
        private TabStripButton tabStripButtonMessages;

        /// <summary>
        /// Textbox output result. 
        /// </summary>
        private TextEditorControl textOutput;

        /// <summary>
        /// Panel for info bar.
        /// </summary>
        private Panel panelInfoBar;

        /// <summary>
        /// Label for info bar text.
        /// </summary>
        private Label labelInfoBar;

        /// <summary>
        /// Picture box for info bar picture.
        /// </summary>
        private PictureBox pictureInfoBar;

        /// <summary>
        /// Timer to hide info bar.
        /// </summary>
        private Timer timerInfoBar;

        /// <summary>
        /// Panel for resulting table data.
        /// </summary>
        private Panel panelResult;

        /// <summary>
        /// Image list for completion images.
        /// </summary>
        private ImageList imageListCompletion;

        /// <summary>
        /// Initialize component code.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QueryDocument));
            this.textEditor = new ICSharpCode.TextEditor.TextEditorControl();
            this.toolStripTop = new System.Windows.Forms.ToolStrip();
            this.toolOpen = new System.Windows.Forms.ToolStripButton();
            this.toolSave = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolButtonRun = new System.Windows.Forms.ToolStripButton();
            this.toolButtonStop = new System.Windows.Forms.ToolStripButton();
            this.toolButtonParse = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolButtonResultToText = new System.Windows.Forms.ToolStripButton();
            this.toolButtonResultToGrid = new System.Windows.Forms.ToolStripButton();
            this.toolButtonResultToFile = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolButtonToggleComment = new System.Windows.Forms.ToolStripButton();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.openFileDialog.RestoreDirectory = true;
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.saveFileDialog.RestoreDirectory = true;
            this.splitterMain = new System.Windows.Forms.Splitter();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.textMessages = new ICSharpCode.TextEditor.TextEditorControl();
            this.textOutput = new ICSharpCode.TextEditor.TextEditorControl();
            this.panelResult = new System.Windows.Forms.Panel();
            this.tabStripBottom = new Dalbetra.Windows.Forms.TabStrip();
            this.tabStripButtonResults = new Dalbetra.Windows.Forms.TabStripButton();
            this.tabStripButtonMessages = new Dalbetra.Windows.Forms.TabStripButton();
            this.panelInfoBar = new System.Windows.Forms.Panel();
            this.pictureInfoBar = new System.Windows.Forms.PictureBox();
            this.labelInfoBar = new System.Windows.Forms.Label();
            this.timerInfoBar = new System.Windows.Forms.Timer(this.components);
            this.imageListCompletion = new System.Windows.Forms.ImageList(this.components);
            this.toolStripTop.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.tabStripBottom.SuspendLayout();
            this.panelInfoBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureInfoBar)).BeginInit();
            this.SuspendLayout();
            // 
            // textEditor
            // 
            this.textEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textEditor.EnableFolding = false;
            this.textEditor.IsIconBarVisible = false;
            this.textEditor.LineViewerStyle = ICSharpCode.TextEditor.Document.LineViewerStyle.FullRow;
            this.textEditor.Location = new System.Drawing.Point(0, 50);
            this.textEditor.Name = "textEditor";
            this.textEditor.ShowEOLMarkers = true;
            this.textEditor.ShowInvalidLines = false;
            this.textEditor.ShowSpaces = true;
            this.textEditor.ShowTabs = true;
            this.textEditor.ShowVRuler = true;
            this.textEditor.Size = new System.Drawing.Size(664, 282);
            this.textEditor.TabIndex = 0;
            // 
            // toolStripTop
            // 
            this.toolStripTop.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolOpen,
            this.toolSave,
            this.toolStripSeparator1,
            this.toolButtonRun,
            this.toolButtonStop,
            this.toolButtonParse,
            this.toolStripSeparator2,
            this.toolButtonResultToText,
            this.toolButtonResultToGrid,
            this.toolButtonResultToFile,
            this.toolStripSeparator3,
            this.toolButtonToggleComment});
            this.toolStripTop.Location = new System.Drawing.Point(0, 0);
            this.toolStripTop.Name = "toolStripTop";
            this.toolStripTop.Size = new System.Drawing.Size(664, 25);
            this.toolStripTop.TabIndex = 1;
            this.toolStripTop.Text = "toolStrip1";
            // 
            // toolOpen
            // 
            this.toolOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolOpen.Image = ((System.Drawing.Image)(resources.GetObject("toolOpen.Image")));
            this.toolOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolOpen.Name = "toolOpen";
            this.toolOpen.Size = new System.Drawing.Size(23, 22);
            this.toolOpen.Text = "Öppna fil";
            this.toolOpen.Click += new System.EventHandler(this.OnOpenFile);
            // 
            // toolSave
            // 
            this.toolSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolSave.Image = ((System.Drawing.Image)(resources.GetObject("toolSave.Image")));
            this.toolSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolSave.Name = "toolSave";
            this.toolSave.Size = new System.Drawing.Size(23, 22);
            this.toolSave.Text = "Spara";
            this.toolSave.ToolTipText = "Spara fil";
            this.toolSave.Click += new System.EventHandler(this.OnSaveFile);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolButtonRun
            // 
            this.toolButtonRun.Image = global::Plugin.UI.QueryAnalyser.Properties.Resources.PlayHS;
            this.toolButtonRun.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolButtonRun.Name = "toolButtonRun";
            this.toolButtonRun.Size = new System.Drawing.Size(45, 22);
            this.toolButtonRun.Text = "Kör";
            this.toolButtonRun.ToolTipText = "Kör (F5)";
            this.toolButtonRun.Click += new System.EventHandler(this.OnExecuteQuery);
            // 
            // toolButtonStop
            // 
            this.toolButtonStop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolButtonStop.Image = global::Plugin.UI.QueryAnalyser.Properties.Resources.stopp;
            this.toolButtonStop.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolButtonStop.Name = "toolButtonStop";
            this.toolButtonStop.Size = new System.Drawing.Size(23, 22);
            this.toolButtonStop.Text = "Avbryt";
            this.toolButtonStop.ToolTipText = "Avbryt exekvering av fråga (F6)";
            this.toolButtonStop.Click += new System.EventHandler(this.OnCancelQuery);
            // 
            // toolButtonParse
            // 
            this.toolButtonParse.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolButtonParse.Image = global::Plugin.UI.QueryAnalyser.Properties.Resources.CheckGrammarHS;
            this.toolButtonParse.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolButtonParse.Name = "toolButtonParse";
            this.toolButtonParse.Size = new System.Drawing.Size(23, 22);
            this.toolButtonParse.Text = "Parsa fråga";
            this.toolButtonParse.ToolTipText = "Parsa fråga (F7)";
            this.toolButtonParse.Click += new System.EventHandler(this.OnParseQuery);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // toolButtonResultToText
            // 
            this.toolButtonResultToText.Checked = true;
            this.toolButtonResultToText.CheckOnClick = true;
            this.toolButtonResultToText.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolButtonResultToText.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolButtonResultToText.Image = global::Plugin.UI.QueryAnalyser.Properties.Resources.AlignTableCellMiddleCenterHS;
            this.toolButtonResultToText.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolButtonResultToText.Name = "toolButtonResultToText";
            this.toolButtonResultToText.Size = new System.Drawing.Size(23, 22);
            this.toolButtonResultToText.Text = "Resultat till text";
            this.toolButtonResultToText.ToolTipText = "Resultat till text (CTRL + 1)";
            this.toolButtonResultToText.Click += new System.EventHandler(this.OnOutputResultToText);
            // 
            // toolButtonResultToGrid
            // 
            this.toolButtonResultToGrid.CheckOnClick = true;
            this.toolButtonResultToGrid.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolButtonResultToGrid.Image = global::Plugin.UI.QueryAnalyser.Properties.Resources.TableHS;
            this.toolButtonResultToGrid.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolButtonResultToGrid.Name = "toolButtonResultToGrid";
            this.toolButtonResultToGrid.Size = new System.Drawing.Size(23, 22);
            this.toolButtonResultToGrid.Text = "Resultat till grid";
            this.toolButtonResultToGrid.ToolTipText = "Resultat till grid (CTRL + 2)";
            this.toolButtonResultToGrid.Click += new System.EventHandler(this.OnOutputResultToGrid);
            // 
            // toolButtonResultToFile
            // 
            this.toolButtonResultToFile.CheckOnClick = true;
            this.toolButtonResultToFile.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolButtonResultToFile.Image = global::Plugin.UI.QueryAnalyser.Properties.Resources.DocumentHS;
            this.toolButtonResultToFile.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolButtonResultToFile.Name = "toolButtonResultToFile";
            this.toolButtonResultToFile.Size = new System.Drawing.Size(23, 22);
            this.toolButtonResultToFile.Text = "Resultat till fil";
            this.toolButtonResultToFile.ToolTipText = "Resultat till fil (CTRL + 3)";
            this.toolButtonResultToFile.Click += new System.EventHandler(this.OnOutputResultToFile);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // toolButtonToggleComment
            // 
            this.toolButtonToggleComment.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolButtonToggleComment.Image = global::Plugin.UI.QueryAnalyser.Properties.Resources.HtmlBalanceBracesHS;
            this.toolButtonToggleComment.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolButtonToggleComment.Name = "toolButtonToggleComment";
            this.toolButtonToggleComment.Size = new System.Drawing.Size(23, 22);
            this.toolButtonToggleComment.Text = "Kommentera";
            this.toolButtonToggleComment.ToolTipText = "Kommentera & avkommentera (CTRL + ALT + C)";
            this.toolButtonToggleComment.Click += new System.EventHandler(this.OnToggleCommentSelectedText);
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "openFileDialog1";
            // 
            // splitterMain
            // 
            this.splitterMain.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitterMain.Location = new System.Drawing.Point(0, 332);
            this.splitterMain.Name = "splitterMain";
            this.splitterMain.Size = new System.Drawing.Size(664, 3);
            this.splitterMain.TabIndex = 3;
            this.splitterMain.TabStop = false;
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.textMessages);
            this.panelBottom.Controls.Add(this.textOutput);
            this.panelBottom.Controls.Add(this.panelResult);
            this.panelBottom.Controls.Add(this.tabStripBottom);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 335);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(664, 174);
            this.panelBottom.TabIndex = 4;
            // 
            // textMessages
            // 
            this.textMessages.AutoScroll = true;
            this.textMessages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textMessages.EnableFolding = false;
            this.textMessages.IndentStyle = ICSharpCode.TextEditor.Document.IndentStyle.None;
            this.textMessages.IsIconBarVisible = false;
            this.textMessages.LineViewerStyle = ICSharpCode.TextEditor.Document.LineViewerStyle.FullRow;
            this.textMessages.Location = new System.Drawing.Point(0, 25);
            this.textMessages.Name = "textMessages";
            this.textMessages.ShowEOLMarkers = true;
            this.textMessages.ShowInvalidLines = false;
            this.textMessages.ShowSpaces = true;
            this.textMessages.ShowTabs = true;
            this.textMessages.ShowVRuler = true;
            this.textMessages.Size = new System.Drawing.Size(664, 149);
            this.textMessages.TabIndex = 6;
            // 
            // textOutput
            // 
            this.textOutput.AutoScroll = true;
            this.textOutput.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textOutput.EnableFolding = false;
            this.textOutput.IndentStyle = ICSharpCode.TextEditor.Document.IndentStyle.None;
            this.textOutput.IsIconBarVisible = false;
            this.textOutput.LineViewerStyle = ICSharpCode.TextEditor.Document.LineViewerStyle.FullRow;
            this.textOutput.Location = new System.Drawing.Point(0, 25);
            this.textOutput.Name = "textOutput";
            this.textOutput.ShowEOLMarkers = true;
            this.textOutput.ShowInvalidLines = false;
            this.textOutput.ShowSpaces = true;
            this.textOutput.ShowTabs = true;
            this.textOutput.ShowVRuler = true;
            this.textOutput.Size = new System.Drawing.Size(664, 149);
            this.textOutput.TabIndex = 3;
            this.textOutput.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnOutputResultKeyDown);
            // 
            // panelResult
            // 
            this.panelResult.AutoScroll = true;
            this.panelResult.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelResult.Location = new System.Drawing.Point(0, 25);
            this.panelResult.Name = "panelResult";
            this.panelResult.Size = new System.Drawing.Size(664, 149);
            this.panelResult.TabIndex = 5;
            // 
            // tabStripBottom
            // 
            this.tabStripBottom.FlipButtons = false;
            this.tabStripBottom.Items.AddRange(new Dalbetra.Windows.Forms.TabStripButton[] {
            this.tabStripButtonResults,
            this.tabStripButtonMessages});
            this.tabStripBottom.Location = new System.Drawing.Point(0, 0);
            this.tabStripBottom.Name = "tabStripBottom";
            this.tabStripBottom.RenderStyle = System.Windows.Forms.ToolStripRenderMode.System;
            this.tabStripBottom.SelectedTab = this.tabStripButtonMessages;
            this.tabStripBottom.Size = new System.Drawing.Size(664, 25);
            this.tabStripBottom.TabIndex = 4;
            this.tabStripBottom.Text = "tabStrip1";
            this.tabStripBottom.UseVisualStyles = true;
            // 
            // tabStripButtonResults
            // 
            this.tabStripButtonResults.HotTextColor = System.Drawing.SystemColors.ControlText;
            this.tabStripButtonResults.Image = Plugin.UI.QueryAnalyser.Properties.Resources.TableHS;
            this.tabStripButtonResults.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tabStripButtonResults.IsSelected = false;
            this.tabStripButtonResults.Margin = new System.Windows.Forms.Padding(0);
            this.tabStripButtonResults.Name = "tabStripButtonResults";
            this.tabStripButtonResults.Padding = new System.Windows.Forms.Padding(0);
            this.tabStripButtonResults.SelectedFont = new System.Drawing.Font("Segoe UI", 9F);
            this.tabStripButtonResults.SelectedTextColor = System.Drawing.SystemColors.ControlText;
            this.tabStripButtonResults.Size = new System.Drawing.Size(69, 25);
            this.tabStripButtonResults.Text = "Resultat";
            this.tabStripButtonResults.Click += new System.EventHandler(this.OnShowResults);
            // 
            // tabStripButtonMessages
            // 
            this.tabStripButtonMessages.Checked = true;
            this.tabStripButtonMessages.HotTextColor = System.Drawing.SystemColors.ControlText;
            this.tabStripButtonMessages.Image = global::Plugin.UI.QueryAnalyser.Properties.Resources.ASInstanceRename_1__2__16x16_32;
            this.tabStripButtonMessages.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tabStripButtonMessages.IsSelected = true;
            this.tabStripButtonMessages.Margin = new System.Windows.Forms.Padding(0);
            this.tabStripButtonMessages.Name = "tabStripButtonMessages";
            this.tabStripButtonMessages.Padding = new System.Windows.Forms.Padding(0);
            this.tabStripButtonMessages.SelectedFont = new System.Drawing.Font("Segoe UI", 9F);
            this.tabStripButtonMessages.SelectedTextColor = System.Drawing.SystemColors.ControlText;
            this.tabStripButtonMessages.Size = new System.Drawing.Size(93, 25);
            this.tabStripButtonMessages.Text = "Meddelande";
            this.tabStripButtonMessages.Click += new System.EventHandler(this.OnShowMessages);
            // 
            // panelInfoBar
            // 
            this.panelInfoBar.BackColor = System.Drawing.SystemColors.Info;
            this.panelInfoBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelInfoBar.Controls.Add(this.pictureInfoBar);
            this.panelInfoBar.Controls.Add(this.labelInfoBar);
            this.panelInfoBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelInfoBar.Location = new System.Drawing.Point(0, 25);
            this.panelInfoBar.Name = "panelInfoBar";
            this.panelInfoBar.Size = new System.Drawing.Size(664, 25);
            this.panelInfoBar.TabIndex = 5;
            this.panelInfoBar.Visible = false;
            this.panelInfoBar.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnInfoBarMouseClick);
            // 
            // pictureInfoBar
            // 
            this.pictureInfoBar.Image = global::Plugin.UI.QueryAnalyser.Properties.Resources.information;
            this.pictureInfoBar.Location = new System.Drawing.Point(6, 3);
            this.pictureInfoBar.Name = "pictureInfoBar";
            this.pictureInfoBar.Size = new System.Drawing.Size(16, 16);
            this.pictureInfoBar.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureInfoBar.TabIndex = 1;
            this.pictureInfoBar.TabStop = false;
            this.pictureInfoBar.Click += new System.EventHandler(this.OnTimerInfoBarTick);
            // 
            // labelInfoBar
            // 
            this.labelInfoBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelInfoBar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelInfoBar.Location = new System.Drawing.Point(31, 5);
            this.labelInfoBar.Name = "labelInfoBar";
            this.labelInfoBar.Size = new System.Drawing.Size(621, 14);
            this.labelInfoBar.TabIndex = 0;
            this.labelInfoBar.Text = "Info meddelande...";
            this.labelInfoBar.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnInfoBarMouseClick);
            // 
            // timerInfoBar
            // 
            this.timerInfoBar.Interval = 3000;
            this.timerInfoBar.Tick += new System.EventHandler(this.OnTimerInfoBarTick);
            // 
            // imageListCompletion
            // 
            this.imageListCompletion.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListCompletion.ImageStream")));
            this.imageListCompletion.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListCompletion.Images.SetKeyName(0, "vxmethod_icon.png");
            this.imageListCompletion.Images.SetKeyName(1, "vxtemplate_icon.png");
            this.imageListCompletion.Images.SetKeyName(2, "columns.ico");
            this.imageListCompletion.Images.SetKeyName(3, "db.ico");
            this.imageListCompletion.Images.SetKeyName(4, "function.ico");
            this.imageListCompletion.Images.SetKeyName(5, "index.ico");
            this.imageListCompletion.Images.SetKeyName(6, "key.ico");
            this.imageListCompletion.Images.SetKeyName(7, "key_gray.ico");
            this.imageListCompletion.Images.SetKeyName(8, "parameter.ico");
            this.imageListCompletion.Images.SetKeyName(9, "returnvalue.ico");
            this.imageListCompletion.Images.SetKeyName(10, "stored_procedure.ico");
            this.imageListCompletion.Images.SetKeyName(11, "table.ico");
            this.imageListCompletion.Images.SetKeyName(12, "view.ico");
            this.imageListCompletion.Images.SetKeyName(13, "Serious.bmp");
            // 
            // QueryDocument
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(664, 509);
            this.Controls.Add(this.textEditor);
            this.Controls.Add(this.panelInfoBar);
            this.Controls.Add(this.splitterMain);
            this.Controls.Add(this.toolStripTop);
            this.Controls.Add(this.panelBottom);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "QueryDocument";
            this.TabText = "SQL Fönster";
            this.Text = "SQL Fönster";
            this.Load += new System.EventHandler(this.OnLoadDocument);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnFormClosed);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.toolStripTop.ResumeLayout(false);
            this.toolStripTop.PerformLayout();
            this.panelBottom.ResumeLayout(false);
            this.panelBottom.PerformLayout();
            this.tabStripBottom.ResumeLayout(false);
            this.tabStripBottom.PerformLayout();
            this.panelInfoBar.ResumeLayout(false);
            this.panelInfoBar.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureInfoBar)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
