namespace OpenGPS {
    using System;
    
    
    public partial class GPX_1_1 : global::System.Data.DataSet {
        #region Events
        public delegate void wptRowChangeEventHandler(global::System.Object sender, wptRowChangeEvent e);
        public delegate void boundsRowChangeEventHandler(global::System.Object sender, boundsRowChangeEvent e);
        public delegate void trkRowChangeEventHandler(global::System.Object sender, trkRowChangeEvent e);
        public delegate void trksegRowChangeEventHandler(global::System.Object sender, trksegRowChangeEvent e);
        public delegate void trkptRowChangeEventHandler(global::System.Object sender, trkptRowChangeEvent e);
        public delegate void rteRowChangeEventHandler(global::System.Object sender, rteRowChangeEvent e);
        public delegate void rteptRowChangeEventHandler(global::System.Object sender, rteptRowChangeEvent e);
        public delegate void gpxRowChangeEventHandler(global::System.Object sender, gpxRowChangeEvent e);
        public delegate void metadataRowChangeEventHandler(global::System.Object sender, metadataRowChangeEvent e);
        public delegate void emailRowChangeEventHandler(global::System.Object sender, emailRowChangeEvent e);
        public delegate void copyrightRowChangeEventHandler(global::System.Object sender, copyrightRowChangeEvent e);
        public delegate void authorRowChangeEventHandler(global::System.Object sender, authorRowChangeEvent e);
        #endregion
        
        #region Subclass
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public partial class trkptDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            /// <summary>
            ///Raises the RowChanged event.
            ///</summary>
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.trkptRowChangedEvent != null)) {
                    this.trkptRowChangedEvent(this, new trkptRowChangeEvent(((trkptRow)(e.Row)), e.Action));
                }
            }
            
            /// <summary>
            ///Raises the RowChanging event.
            ///</summary>
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.trkptRowChangingEvent != null)) {
                    this.trkptRowChangingEvent(this, new trkptRowChangeEvent(((trkptRow)(e.Row)), e.Action));
                }
            }
            
            /// <summary>
            ///Raises the RowDeleted event.
            ///</summary>
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.trkptRowDeletedEvent != null)) {
                    this.trkptRowDeletedEvent(this, new trkptRowChangeEvent(((trkptRow)(e.Row)), e.Action));
                }
            }
            
            /// <summary>
            ///Raises the RowDeleting event.
            ///</summary>
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.trkptRowDeletingEvent != null)) {
                    this.trkptRowDeletingEvent(this, new trkptRowChangeEvent(((trkptRow)(e.Row)), e.Action));
                }
            }
            
            /// <summary>
            ///Removes the given row from the table.
            ///</summary>
            public void RemovetrkptRow(trkptRow row) {
                this.Rows.Remove(row);
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.Diagnostics.DebuggerStepThrough()]
        public class trkptRow : global::System.Data.DataRow {
            #region table
            private trkptDataTable tabletrkpt;
            #endregion
            
            internal trkptRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                #region main
                this.tabletrkpt = ((trkptDataTable)(this.Table));
                #endregion
            }
            
            #region properties
            public decimal lat {
                get {
                    return ((decimal)(this[this.tabletrkpt.latColumn]));
                }
                set {
                    this[this.tabletrkpt.latColumn] = value;
                }
            }
            
            public decimal lon {
                get {
                    return ((decimal)(this[this.tabletrkpt.lonColumn]));
                }
                set {
                    this[this.tabletrkpt.lonColumn] = value;
                }
            }
            
            public decimal ele {
                get {
                    try {
                        return ((decimal)(this[this.tabletrkpt.eleColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tabletrkpt.eleColumn] = value;
                }
            }
            
            public System.DateTime time {
                get {
                    try {
                        return ((global::System.DateTime)(this[this.tabletrkpt.timeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tabletrkpt.timeColumn] = value;
                }
            }
            
            public decimal magvar {
                get {
                    try {
                        return ((decimal)(this[this.tabletrkpt.magvarColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tabletrkpt.magvarColumn] = value;
                }
            }
            
            public decimal geoidheight {
                get {
                    try {
                        return ((decimal)(this[this.tabletrkpt.geoidheightColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tabletrkpt.geoidheightColumn] = value;
                }
            }
            
            public string name {
                get {
                    try {
                        return ((string)(this[this.tabletrkpt.nameColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tabletrkpt.nameColumn] = value;
                }
            }
            
            public string cmt {
                get {
                    try {
                        return ((string)(this[this.tabletrkpt.cmtColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tabletrkpt.cmtColumn] = value;
                }
            }
            
            public string desc {
                get {
                    try {
                        return ((string)(this[this.tabletrkpt.descColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tabletrkpt.descColumn] = value;
                }
            }
            
            public string src {
                get {
                    try {
                        return ((string)(this[this.tabletrkpt.srcColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tabletrkpt.srcColumn] = value;
                }
            }
            
            public string sym {
                get {
                    try {
                        return ((string)(this[this.tabletrkpt.symColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tabletrkpt.symColumn] = value;
                }
            }
            
            public string type {
                get {
                    try {
                        return ((string)(this[this.tabletrkpt.typeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tabletrkpt.typeColumn] = value;
                }
            }
            
            public string fix {
                get {
                    try {
                        return ((string)(this[this.tabletrkpt.fixColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tabletrkpt.fixColumn] = value;
                }
            }
            
            public ulong sat {
                get {
                    try {
                        return ((ulong)(this[this.tabletrkpt.satColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tabletrkpt.satColumn] = value;
                }
            }
            
            public decimal hdop {
                get {
                    try {
                        return ((decimal)(this[this.tabletrkpt.hdopColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tabletrkpt.hdopColumn] = value;
                }
            }
            
            public decimal vdop {
                get {
                    try {
                        return ((decimal)(this[this.tabletrkpt.vdopColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tabletrkpt.vdopColumn] = value;
                }
            }
            
            public decimal pdop {
                get {
                    try {
                        return ((decimal)(this[this.tabletrkpt.pdopColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tabletrkpt.pdopColumn] = value;
                }
            }
            
            public decimal ageofdgpsdata {
                get {
                    try {
                        return ((decimal)(this[this.tabletrkpt.ageofdgpsdataColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tabletrkpt.ageofdgpsdataColumn] = value;
                }
            }
            
            public long dgpsid {
                get {
                    try {
                        return ((long)(this[this.tabletrkpt.dgpsidColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tabletrkpt.dgpsidColumn] = value;
                }
            }
            #endregion
            
            #region parentrow
            public trksegRow trksegRow {
                get {
                    return ((trksegRow)(this.GetParentRow(this.Table.ParentRelations["trkseg_trkpt"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["trkseg_trkpt"]);
                }
            }
            #endregion
            
            #region isnull
            public bool IseleNull() {
                return this.IsNull(this.tabletrkpt.eleColumn);
            }
            
            public void SeteleNull() {
                this[this.tabletrkpt.eleColumn] = global::System.Convert.DBNull;
            }
            
            public bool IstimeNull() {
                return this.IsNull(this.tabletrkpt.timeColumn);
            }
            
            public void SettimeNull() {
                this[this.tabletrkpt.timeColumn] = global::System.Convert.DBNull;
            }
            
            public bool IsmagvarNull() {
                return this.IsNull(this.tabletrkpt.magvarColumn);
            }
            
            public void SetmagvarNull() {
                this[this.tabletrkpt.magvarColumn] = global::System.Convert.DBNull;
            }
            
            public bool IsgeoidheightNull() {
                return this.IsNull(this.tabletrkpt.geoidheightColumn);
            }
            
            public void SetgeoidheightNull() {
                this[this.tabletrkpt.geoidheightColumn] = global::System.Convert.DBNull;
            }
            
            public bool IsnameNull() {
                return this.IsNull(this.tabletrkpt.nameColumn);
            }
            
            public void SetnameNull() {
                this[this.tabletrkpt.nameColumn] = global::System.Convert.DBNull;
            }
            
            public bool IscmtNull() {
                return this.IsNull(this.tabletrkpt.cmtColumn);
            }
            
            public void SetcmtNull() {
                this[this.tabletrkpt.cmtColumn] = global::System.Convert.DBNull;
            }
            
            public bool IsdescNull() {
                return this.IsNull(this.tabletrkpt.descColumn);
            }
            
            public void SetdescNull() {
                this[this.tabletrkpt.descColumn] = global::System.Convert.DBNull;
            }
            
            public bool IssrcNull() {
                return this.IsNull(this.tabletrkpt.srcColumn);
            }
            
            public void SetsrcNull() {
                this[this.tabletrkpt.srcColumn] = global::System.Convert.DBNull;
            }
            
            public bool IssymNull() {
                return this.IsNull(this.tabletrkpt.symColumn);
            }
            
            public void SetsymNull() {
                this[this.tabletrkpt.symColumn] = global::System.Convert.DBNull;
            }
            
            public bool IstypeNull() {
                return this.IsNull(this.tabletrkpt.typeColumn);
            }
            
            public void SettypeNull() {
                this[this.tabletrkpt.typeColumn] = global::System.Convert.DBNull;
            }
            
            public bool IsfixNull() {
                return this.IsNull(this.tabletrkpt.fixColumn);
            }
            
            public void SetfixNull() {
                this[this.tabletrkpt.fixColumn] = global::System.Convert.DBNull;
            }
            
            public bool IssatNull() {
                return this.IsNull(this.tabletrkpt.satColumn);
            }
            
            public void SetsatNull() {
                this[this.tabletrkpt.satColumn] = global::System.Convert.DBNull;
            }
            
            public bool IshdopNull() {
                return this.IsNull(this.tabletrkpt.hdopColumn);
            }
            
            public void SethdopNull() {
                this[this.tabletrkpt.hdopColumn] = global::System.Convert.DBNull;
            }
            
            public bool IsvdopNull() {
                return this.IsNull(this.tabletrkpt.vdopColumn);
            }
            
            public void SetvdopNull() {
                this[this.tabletrkpt.vdopColumn] = global::System.Convert.DBNull;
            }
            
            public bool IspdopNull() {
                return this.IsNull(this.tabletrkpt.pdopColumn);
            }
            
            public void SetpdopNull() {
                this[this.tabletrkpt.pdopColumn] = global::System.Convert.DBNull;
            }
            
            public bool IsageofdgpsdataNull() {
                return this.IsNull(this.tabletrkpt.ageofdgpsdataColumn);
            }
            
            public void SetageofdgpsdataNull() {
                this[this.tabletrkpt.ageofdgpsdataColumn] = global::System.Convert.DBNull;
            }
            
            public bool IsdgpsidNull() {
                return this.IsNull(this.tabletrkpt.dgpsidColumn);
            }
            
            public void SetdgpsidNull() {
                this[this.tabletrkpt.dgpsidColumn] = global::System.Convert.DBNull;
            }
            #endregion
        }
        
        /// <summary>
        ///Row event argument class.
        ///</summary>
        [global::System.Diagnostics.DebuggerStepThrough()]
        public class trkptRowChangeEvent : global::System.EventArgs {
            private trkptRow eventRow;
            private global::System.Data.DataRowAction eventAction;
            public trkptRowChangeEvent(trkptRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            #region properties
            public trkptRow Row {
                get {
                    return this.eventRow;
                }
            }
            
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
            #endregion
        }
        #endregion
    }
}
