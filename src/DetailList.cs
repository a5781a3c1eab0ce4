/*
 * A grid control that keeps a list of other controls tied to cells by row and column, and turns
 * mouse activity over those cells into row/column callbacks. Static helpers build columns of a
 * chosen kind with shared settings. The AddEmbeddedControl overloads store a record per control,
 * and two of them also copy a label's look onto the cell and hook callbacks. The cell event
 * overrides look records up by position: a marked Tag gives a hand cursor, entering and leaving
 * raise enter and leave, and clicks or checkbox value changes raise click. Cell selection is
 * always turned off and focus is passed on after mouse presses.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace SourceCode.SetupManager
{
    public class DetailList : DataGridView
    {
        #region Delegates

        /// <summary>
        /// Callbacks get the row index first, then the column index, of the cell that raised them.
        /// </summary>
        public delegate void LinkCellClickHandler(int row, int column);

        #endregion

        #region Enums

        /// <summary>
        /// Selects which DataGridViewColumn subclass CreateColumn builds.
        /// </summary>
        public enum DataGridViewColumnTypes
        {
            Text,

            CheckBox,

            ComboBox,

            Link,

            Image
        } ;

        #endregion

        #region Embedded Classes

        /// <summary>
        /// One record per embedded control, pairing it with its cell; the grid's event overrides
        /// find the record by Row and Column and raise its events.
        /// </summary>
        public class EmbeddedControl
        {
            public int Column;
            public Control Control;
            /// <summary>
            /// The row object captured when the record is added; lookups use the Row and Column
            /// indexes, not this.
            /// </summary>
            public DataGridViewRow Item;
            /// <summary>
            /// Zero from the short AddEmbeddedControl overload, otherwise the caller's iRef;
            /// nothing in this class reads it.
            /// </summary>
            public int RefTag;
            public int Row;

            #region Event Handlers

            public event LinkCellClickHandler click;
            public event LinkCellClickHandler enter;
            public event LinkCellClickHandler leave;

            #endregion

            #region RaiseEvents

            /// <summary>
            /// Each raiser checks for subscribers first, so a record with no handler of that kind
            /// is a no-op.
            /// </summary>
            public void OnClick(int row, int column)
            {
                if (click != null) click(row, column);
            }

            public void OnEnter(int row, int column)
            {
                if (enter != null) enter(row, column);
            }

            public void OnLeave(int row, int column)
            {
                if (leave != null) leave(row, column);
            }

            #endregion
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Builds a column of the given kind with header, width and read-only flag; Text and Link
        /// cells align middle-left, Image middle-center, CheckBox and ComboBox keep the default.
        /// </summary>
        public static DataGridViewColumn CreateColumn(string header, DataGridViewColumnTypes type, int width, bool islastColumn = false, bool isFixedWidth = false, bool isReadOnly = false)
        {
            DataGridViewColumn col = null;
            switch (type)
            {
                case DataGridViewColumnTypes.Text:
                    col = new DataGridViewTextBoxColumn();
                    col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                    
                    break;
                case DataGridViewColumnTypes.CheckBox:
                    col = new DataGridViewCheckBoxColumn();
                    break;
                case DataGridViewColumnTypes.ComboBox:
                    col = new DataGridViewComboBoxColumn();
                    break;
                case DataGridViewColumnTypes.Link:
                    col = new DataGridViewLinkColumn();
                    col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                    break;
                case DataGridViewColumnTypes.Image:
                    col = new DataGridViewImageColumn();
                    col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    break;
            }

            // Fill makes the column take up the grid's leftover width, so the width passed in is
            // not kept as a fixed size.
            if (islastColumn)
            {
                col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }

            if (isFixedWidth)
            {
                col.Resizable = DataGridViewTriState.False;
            }

            col.HeaderText = header;
            col.Width = width;
            col.ReadOnly = isReadOnly;
            // Every column is unsortable, so header clicks never reorder rows under the row
            // indexes stored in embedded-control records.
            col.SortMode = DataGridViewColumnSortMode.NotSortable;
            
            return col;
        }

        /// <summary>
        /// Both overloads lock the column against user resizing and never make it the fill column;
        /// the first leaves it editable.
        /// </summary>
        public static DataGridViewColumn CreateFixedWidthColumn(string header, DataGridViewColumnTypes type, int width)
        {
            return CreateColumn(header, type, width, false, true);
        }
        public static DataGridViewColumn CreateFixedWidthColumn(string header, DataGridViewColumnTypes type, int width, bool isReadOnly)
        {
            return CreateColumn(header, type, width, false, true, isReadOnly);
        }

        /// <summary>
        /// Builds the column that fills the remaining width; it stays resizable and editable.
        /// </summary>
        public static DataGridViewColumn CreateLastColumn(string header, DataGridViewColumnTypes type, int width)
        {
            return CreateColumn(header, type, width, true);
        }

        /// <summary>
        /// Only records the control and its position; the cell's style is left untouched and no
        /// callbacks are hooked. Only upper bounds are checked here; a negative row throws from the
        /// Rows indexer. A second control for the same cell is stored too, but lookups return
        /// whichever was added first.
        /// </summary>
        public void AddEmbeddedControl(Control c, int col, int row)
        {
            if (c == null)
            {
                throw new ArgumentNullException();
            }

            if (col >= Columns.Count || row >= Rows.Count)
            {
                throw new ArgumentOutOfRangeException();
            }

            var containedControl = new EmbeddedControl();

            containedControl.Control = c;
            containedControl.Column = col;
            containedControl.Row = row;
            containedControl.RefTag = 0;
            containedControl.Item = Rows[row];
            _embeddedControls.Add(containedControl);
        }
        /// <summary>
        /// A Tag value for embedded controls: IsLink true gives a hand cursor on hover and, for a
        /// Label, a click callback.
        /// </summary>
        public struct Dependencieslink
        {
            public bool IsLink;
            public int Index;
        }

        /// <summary>
        /// Records the control with its reference number and three callbacks, then styles the cell
        /// from the label: Verdana 8pt, the label's colour, padding and alignment.
        /// </summary>
        public void AddEmbeddedControl(Control c, int col, int row, int iRef, Label lbl, LinkCellClickHandler click,
                                       LinkCellClickHandler enter, LinkCellClickHandler leave, bool readOnly = false)
        {
            if (c == null)
            {
                throw new ArgumentNullException();
            }

            if (col >= Columns.Count || row >= Rows.Count)
            {
                throw new ArgumentOutOfRangeException();
            }

            var containedControl = new EmbeddedControl();

            containedControl.Control = c;
            containedControl.Column = col;
            containedControl.Row = row;
            containedControl.RefTag = iRef;
            containedControl.Item = Rows[row];
            _embeddedControls.Add(containedControl);

            containedControl.click += click;
            containedControl.leave += leave;
            containedControl.enter += enter;

            // Fetched before any swap below, so DVC keeps pointing at this original cell.
            DataGridViewCell DVC = Rows[row].Cells[col];

            DVC.Style.Font = new Font("Verdana", 8, FontStyle.Regular, GraphicsUnit.Point, 0);
            DVC.Style.ForeColor = lbl.ForeColor;
            DVC.Style.Padding = lbl.Padding;
            DVC.ReadOnly = readOnly;

            // For read-only, the grid now shows a fresh empty text box cell, and the styled
            // original is reachable only through that cell's Tag; the alignment set below goes
            // onto the original.
            if (readOnly)
            {
                DataGridViewTextBoxCell newCell = new DataGridViewTextBoxCell();
                newCell.Tag = DVC;
                Rows[row].Cells[col] = newCell;
            }

            // The nine cases cover every ContentAlignment value, each mapped to the same-named
            // grid alignment, e.g. TopRight becomes TopRight.
            switch (lbl.TextAlign)
            {
                case ContentAlignment.MiddleCenter:
                    DVC.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    break;
                case ContentAlignment.MiddleLeft:
                    DVC.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                    break;
                case ContentAlignment.MiddleRight:
                    DVC.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                    break;
                case ContentAlignment.TopCenter:
                    DVC.Style.Alignment = DataGridViewContentAlignment.TopCenter;
                    break;
                case ContentAlignment.TopRight:
                    DVC.Style.Alignment = DataGridViewContentAlignment.TopRight;
                    break;
                case ContentAlignment.TopLeft:
                    DVC.Style.Alignment = DataGridViewContentAlignment.TopLeft;
                    break;
                case ContentAlignment.BottomCenter:
                    DVC.Style.Alignment = DataGridViewContentAlignment.BottomCenter;
                    break;
                case ContentAlignment.BottomRight:
                    DVC.Style.Alignment = DataGridViewContentAlignment.BottomRight;
                    break;
                case ContentAlignment.BottomLeft:
                    DVC.Style.Alignment = DataGridViewContentAlignment.BottomLeft;
                    break;
            }
        }

        /// <summary>
        /// Like the overload above, but hooks only the click callback, makes the cell read-only
        /// when not enabled, and copies the label's text into the cell's value.
        /// </summary>
        public void AddEmbeddedControl(Control c, int col, int row, int iRef, Label lbl, LinkCellClickHandler click, bool visible, bool enabled)
        {
            if (c == null)
            {
                throw new ArgumentNullException();
            }

            if (col >= Columns.Count || row >= Rows.Count)
            {
                throw new ArgumentOutOfRangeException();
            }

            var containedControl = new EmbeddedControl();

            containedControl.Control = c;
            containedControl.Column = col;
            containedControl.Row = row;
            containedControl.RefTag = iRef;
            containedControl.Item = Rows[row];
            containedControl.click += click;
            _embeddedControls.Add(containedControl);

            DataGridViewCell DVC = Rows[row].Cells[col];

            DVC.Style.Font = new Font("Verdana", 8, FontStyle.Regular, GraphicsUnit.Point, 0);
            DVC.Style.ForeColor = lbl.ForeColor;
            DVC.Style.Padding = lbl.Padding;
            DVC.ReadOnly = !enabled;
            DVC.Value = lbl.Text;

            // Hiding swaps in an empty text box cell, so the label text written above no longer
            // shows; the original cell stays in the new cell's Tag.
            if (!visible)
            {
                DataGridViewTextBoxCell newCell = new DataGridViewTextBoxCell();
                newCell.Tag = DVC;
                Rows[row].Cells[col] = newCell;
            }

            switch (lbl.TextAlign)
            {
                case ContentAlignment.MiddleCenter:
                    DVC.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    break;
                case ContentAlignment.MiddleLeft:
                    DVC.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                    break;
                case ContentAlignment.MiddleRight:
                    DVC.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                    break;
                case ContentAlignment.TopCenter:
                    DVC.Style.Alignment = DataGridViewContentAlignment.TopCenter;
                    break;
                case ContentAlignment.TopRight:
                    DVC.Style.Alignment = DataGridViewContentAlignment.TopRight;
                    break;
                case ContentAlignment.TopLeft:
                    DVC.Style.Alignment = DataGridViewContentAlignment.TopLeft;
                    break;
                case ContentAlignment.BottomCenter:
                    DVC.Style.Alignment = DataGridViewContentAlignment.BottomCenter;
                    break;
                case ContentAlignment.BottomRight:
                    DVC.Style.Alignment = DataGridViewContentAlignment.BottomRight;
                    break;
                case ContentAlignment.BottomLeft:
                    DVC.Style.Alignment = DataGridViewContentAlignment.BottomLeft;
                    break;
            }
        }

        /// <summary>
        /// Takes column first, then row, the reverse of GetEmbeddedContainer. Linear search
        /// returning the first match in insertion order, or null when no record sits at that cell.
        /// </summary>
        public Control GetEmbeddedControl(int col, int row)
        {
            foreach (EmbeddedControl containedControl in _embeddedControls)
            {
                if (containedControl.Row == row && containedControl.Column == col)
                {
                    return containedControl.Control;
                }
            }

            return null;
        }

        /// <summary>
        /// Matches by reference and removes only the first record holding the control; if none
        /// does, a general Exception is thrown.
        /// </summary>
        public void RemoveEmbeddedControl(Control c)
        {
            if (c == null)
            {
                throw new ArgumentNullException();
            }

            for (int i = 0; i < _embeddedControls.Count; i++)
            {
                EmbeddedControl containedControl = (EmbeddedControl) _embeddedControls[i];

                if (containedControl.Control == c)
                {
                    Controls.Remove(c);
                    _embeddedControls.RemoveAt(i);
                    return;
                }
            }

            throw new Exception("Control not found!");
        }

        /// <summary>
        /// Takes row first, then column. Because OnCellValueChanged is overridden, setting a value
        /// on a cell whose embedded control is a CheckBox also raises that record's click callback.
        /// </summary>
        public void UpdateCell(int row, int col, object val)
        {
            Rows[row].Cells[col].Value = val;
        }

        #endregion

        /// <summary>
        /// When true, clicking a read-only checkbox cell does nothing instead of showing the
        /// message dialog.
        /// </summary>
        public bool HideStandardReadonlyPopupMessage;

        #region Event Handlers

        /// <summary>
        /// Raises click on one of two paths: the cursor is the hand and the Tag converts to true,
        /// or the control is a Label whose Dependencieslink Tag has IsLink set. The first excludes
        /// Dependencieslink Tags and the second requires one, so at most one fires. The base
        /// handler is not called, so the CellClick event is not raised.
        /// </summary>
        protected override void OnCellClick(DataGridViewCellEventArgs e)
        {
            var C = GetEmbeddedControl(e.ColumnIndex, e.RowIndex);
            if (Cursor == Cursors.Hand && C.Tag != null && !(C.Tag is Dependencieslink) && Convert.ToBoolean(C.Tag))
                GetEmbeddedContainer(e.RowIndex, e.ColumnIndex).OnClick(e.RowIndex, e.ColumnIndex);

            if (C is Label && (C.Tag is Dependencieslink) && ((Dependencieslink)C.Tag).IsLink)
                GetEmbeddedContainer(e.RowIndex, e.ColumnIndex).OnClick(e.RowIndex, e.ColumnIndex);

        }

        /// <summary>
        /// Checkbox cells are toggled here because EditMode is programmatic, so the grid never
        /// edits them itself. A null value converts to false, so the first click sets it to true.
        /// The new value then passes through OnCellValueChanged.
        /// </summary>
        protected override void OnCellMouseClick(DataGridViewCellMouseEventArgs e)
        {
            if (Rows.Count >= e.RowIndex && e.RowIndex >= 0 && Rows[e.RowIndex].Cells.Count >= e.ColumnIndex)
            {
                DataGridViewCell C = Rows[e.RowIndex].Cells[e.ColumnIndex];
                
                if (C is DataGridViewCheckBoxCell && !C.ReadOnly)
                {
                    (C as DataGridViewCheckBoxCell).Value = !Convert.ToBoolean((C as DataGridViewCheckBoxCell).Value);
                }
                else if (C is DataGridViewCheckBoxCell && !HideStandardReadonlyPopupMessage)
                {
                    Global.MsgBox(TopLevelControl as Form, Global.Language.GetVariable("CONFIG_REQUIRED_DIALOG"));
                }
                // Clears the selection the click would otherwise leave on the cell.
                C.Selected = false;
            }
        }

        /// <summary>
        /// After the base handling, focus moves on to the next tab-stop control in the form,
        /// wrapping around, so the grid does not hold focus.
        /// </summary>
        protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
        {
            base.OnCellMouseDown(e);
            TopLevelControl.SelectNextControl(this, true, true, false, true);
        }

        /// <summary>
        /// The header row has index -1 and passes this check; the lookups then find no record and
        /// nothing happens.
        /// </summary>
        protected override void OnCellMouseEnter(DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < Rows.Count)
            {
                Control C = GetEmbeddedControl(e.ColumnIndex, e.RowIndex);
                if (C != null)
                {
                    // Two Tag forms give a hand cursor: a Dependencieslink with IsLink set, or a
                    // boxed bool that is true.
                    var cT = GetEmbeddedControl(e.ColumnIndex, e.RowIndex).Tag;
                    if (cT is Dependencieslink && ((Dependencieslink)cT ).IsLink)
                        Cursor = Cursors.Hand;

                    if (cT is bool && Convert.ToBoolean(cT))
                        Cursor = Cursors.Hand;
                }

                EmbeddedControl EC = GetEmbeddedContainer(e.RowIndex, e.ColumnIndex);
                if (EC != null)
                {
                    EC.OnEnter(e.RowIndex, e.ColumnIndex);
                }
            }

            base.OnCellMouseEnter(e);
        }

        /// <summary>
        /// The cursor is reset on every leave, whether or not the cell holds an embedded control.
        /// </summary>
        protected override void OnCellMouseLeave(DataGridViewCellEventArgs e)
        {
            Cursor = Cursors.Default;

            EmbeddedControl EC = GetEmbeddedContainer(e.RowIndex, e.ColumnIndex);
            if (EC != null)
            {
                EC.OnLeave(e.RowIndex, e.ColumnIndex);
            }

            base.OnCellMouseLeave(e);
        }

        /// <summary>
        /// Only cells whose embedded control is a CheckBox raise click; base is not called, so the
        /// CellValueChanged event is not raised.
        /// </summary>
        protected override void OnCellValueChanged(DataGridViewCellEventArgs e)
        {
            Control C = GetEmbeddedControl(e.ColumnIndex, e.RowIndex);
            if (C is CheckBox)
            {
                GetEmbeddedContainer(e.RowIndex, e.ColumnIndex).OnClick(e.RowIndex, e.ColumnIndex);
            }
        }

        /// <summary>
        /// Same focus hand-off as OnCellMouseDown, for presses outside cells.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            TopLevelControl.SelectNextControl(this, true, true, false, true);
        }

        /// <summary>
        /// Every path passes false to the base, so no cell is ever drawn as selected. Non-checkbox
        /// cells also push focus on to the next control. TopLevelControl is null while the grid is
        /// not yet on a form, hence the check.
        /// </summary>
        protected override void SetSelectedCellCore(int columnIndex, int rowIndex, bool selected)
        {
            if (Rows[rowIndex].Cells[columnIndex] is DataGridViewCheckBoxCell)
            {
                //Need to disable selection background for checkboxes
                base.SetSelectedCellCore(columnIndex, rowIndex, false);
                return;
            }

            base.SetSelectedCellCore(columnIndex, rowIndex, false);

            if (TopLevelControl != null)
            {
                TopLevelControl.SelectNextControl(this, true, true, false, true);
            }
        }

        /// <summary>
        /// Handling DataError at all stops the grid from showing its own error dialog; errors are
        /// dropped.
        /// </summary>
        private void DetailList_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            /*
			Does nothing. Just here to suppress .net (noises) draped under 'Rows' at runtime if a call is made to it's indexer before it is completely constructed.
			*/
        }

        /// <summary>
        /// Takes row first, then column. Returns the first record at that cell, or null, with the
        /// same search as GetEmbeddedControl.
        /// </summary>
        private DetailList.EmbeddedControl GetEmbeddedContainer(int row, int col)
        {
            foreach (EmbeddedControl containedControl in _embeddedControls)
            {
                if (containedControl.Row == row && containedControl.Column == col)
                {
                    return containedControl;
                }
            }

            return null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Holds EmbeddedControl records in insertion order, which decides which record wins when
        /// two share a cell; items are cast back on read.
        /// </summary>
        private readonly ArrayList _embeddedControls = new ArrayList();

        #endregion

        #region Constructors

        public DetailList()
        {
            InitializeComponent();
        }

        #endregion Constructors

        /// <summary>
        /// Sets fixed grid defaults: no user adding, deleting or resizing of rows, no row headers,
        /// white background, no cell borders, 20-pixel rows, not a tab stop. Edits happen only in
        /// code, which is why checkbox toggling is done in OnCellMouseClick. The DataError hookup
        /// is made here so it is in place before any rows are added.
        /// </summary>
        private void InitializeComponent()
        {
            //
            // DetailList properties
            //
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeRows = false;
            BackgroundColor = Color.White;
            CellBorderStyle = DataGridViewCellBorderStyle.None;
            //
            // ColumnHeadersDefaultCellStyle
            //
            ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            //
            // ColumnHeadersBorderStyle
            //
            ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DataError += DetailList_DataError;
            EditMode = DataGridViewEditMode.EditProgrammatically;
            ReadOnly = false;
            RowHeadersVisible = false;
            StandardTab = true;
            TabStop = false;
            RowTemplate.Height = 20;
        }
    }
}
