namespace OpenGPS {
    using System.Data;
    using System;
    
    
    public partial class GPX_1_1 : System.Data.DataSet {
        public partial class wptDataTable : DataTable, System.Collections.IEnumerable {
            internal DataColumn gpx_IdColumn {
                get {
                    return this.columngpx_Id;
                }
            }
            
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [System.Diagnostics.DebuggerHidden()]
            public wptRow this[int index] {
                get {
                    return ((wptRow)(this.Rows[index]));
                }
            }
            
            public event wptRowChangeEventHandler wptRowChanged {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                add {
                    this.wptRowChangedEvent += value;
                }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                remove {
                    this.wptRowChangedEvent -= value;
                }
            }
            
            public event wptRowChangeEventHandler wptRowChanging {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                add {
                    this.wptRowChangingEvent += value;
                }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                remove {
                    this.wptRowChangingEvent -= value;
                }
            }
            
            public event wptRowChangeEventHandler wptRowDeleted {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                add {
                    this.wptRowDeletedEvent += value;
                }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                remove {
                    this.wptRowDeletedEvent -= value;
                }
            }
            
            public event wptRowChangeEventHandler wptRowDeleting {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                add {
                    this.wptRowDeletingEvent += value;
                }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                remove {
                    this.wptRowDeletingEvent -= value;
                }
            }
            
            public void AddwptRow(wptRow row) {
                this.Rows.Add(row);
            }
            
            public wptRow AddwptRow(decimal lat, decimal lon, decimal ele, System.DateTime time, decimal magvar, decimal geoidheight, string name, string cmt, string desc, string src, string sym, string type, string fix, ulong sat, decimal hdop, decimal vdop, decimal pdop, decimal ageofdgpsdata, long dgpsid, gpxRow parentgpxRowBygpx_wpt) {
                wptRow rowwptRow = ((wptRow)(this.NewRow()));
                rowwptRow.ItemArray = new object[] {
                        lat,
                        lon,
                        ele,
                        time,
                        magvar,
                        geoidheight,
                        name,
                        cmt,
                        desc,
                        src,
                        sym,
                        type,
                        fix,
                        sat,
                        hdop,
                        vdop,
                        pdop,
                        ageofdgpsdata,
                        dgpsid,
                        parentgpxRowBygpx_wpt[2]};
                this.Rows.Add(rowwptRow);
                return rowwptRow;
            }
            
            public System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }
            
            public override DataTable Clone() {
                wptDataTable cln = ((wptDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            protected override DataTable CreateInstance() {
                return new wptDataTable();
            }
            
            internal void InitVars() {
                this.columnlat = base.Columns["lat"];
                this.columnlon = base.Columns["lon"];
                this.columnele = base.Columns["ele"];
                this.columntime = base.Columns["time"];
                this.columnmagvar = base.Columns["magvar"];
                this.columngeoidheight = base.Columns["geoidheight"];
                this.columnname = base.Columns["name"];
                this.columncmt = base.Columns["cmt"];
                this.columndesc = base.Columns["desc"];
                this.columnsrc = base.Columns["src"];
                this.columnsym = base.Columns["sym"];
                this.columntype = base.Columns["type"];
                this.columnfix = base.Columns["fix"];
                this.columnsat = base.Columns["sat"];
                this.columnhdop = base.Columns["hdop"];
                this.columnvdop = base.Columns["vdop"];
                this.columnpdop = base.Columns["pdop"];
                this.columnageofdgpsdata = base.Columns["ageofdgpsdata"];
                this.columndgpsid = base.Columns["dgpsid"];
                this.columngpx_Id = base.Columns["gpx_Id"];
            }
            
            private void InitClass() {
                this.columnlat = new DataColumn("lat", typeof(decimal), null, System.Data.MappingType.Attribute);
                base.Columns.Add(this.columnlat);
                this.columnlon = new DataColumn("lon", typeof(decimal), null, System.Data.MappingType.Attribute);
                base.Columns.Add(this.columnlon);
                this.columnele = new DataColumn("ele", typeof(decimal), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnele);
                this.columntime = new DataColumn("time", typeof(global::System.DateTime), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columntime);
                this.columnmagvar = new DataColumn("magvar", typeof(decimal), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnmagvar);
                this.columngeoidheight = new DataColumn("geoidheight", typeof(decimal), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columngeoidheight);
                this.columnname = new DataColumn("name", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnname);
                this.columncmt = new DataColumn("cmt", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columncmt);
                this.columndesc = new DataColumn("desc", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columndesc);
                this.columnsrc = new DataColumn("src", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnsrc);
                this.columnsym = new DataColumn("sym", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnsym);
                this.columntype = new DataColumn("type", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columntype);
                this.columnfix = new DataColumn("fix", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnfix);
                this.columnsat = new DataColumn("sat", typeof(ulong), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnsat);
                this.columnhdop = new DataColumn("hdop", typeof(decimal), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnhdop);
                this.columnvdop = new DataColumn("vdop", typeof(decimal), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnvdop);
                this.columnpdop = new DataColumn("pdop", typeof(decimal), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnpdop);
                this.columnageofdgpsdata = new DataColumn("ageofdgpsdata", typeof(decimal), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnageofdgpsdata);
                this.columndgpsid = new DataColumn("dgpsid", typeof(long), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columndgpsid);
                this.columngpx_Id = new DataColumn("gpx_Id", typeof(int), null, System.Data.MappingType.Hidden);
                base.Columns.Add(this.columngpx_Id);
                this.columnlat.AllowDBNull = false;
                this.columnlat.Namespace = "";
                this.columnlon.AllowDBNull = false;
                this.columnlon.Namespace = "";
            }
            
            public wptRow NewwptRow() {
                return ((wptRow)(this.NewRow()));
            }
            
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new wptRow(builder);
            }
            
            protected override System.Type GetRowType() {
                return typeof(wptRow);
            }
            
            protected override void OnRowChanged(DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.wptRowChangedEvent != null)) {
                    this.wptRowChangedEvent(this, new wptRowChangeEvent(((wptRow)(e.Row)), e.Action));
                }
            }
            
            protected override void OnRowChanging(DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.wptRowChangingEvent != null)) {
                    this.wptRowChangingEvent(this, new wptRowChangeEvent(((wptRow)(e.Row)), e.Action));
                }
            }
            
            protected override void OnRowDeleted(DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.wptRowDeletedEvent != null)) {
                    this.wptRowDeletedEvent(this, new wptRowChangeEvent(((wptRow)(e.Row)), e.Action));
                }
            }
            
            protected override void OnRowDeleting(DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.wptRowDeletingEvent != null)) {
                    this.wptRowDeletingEvent(this, new wptRowChangeEvent(((wptRow)(e.Row)), e.Action));
                }
            }
            
            public void RemovewptRow(wptRow row) {
                this.Rows.Remove(row);
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        public class wptRow : DataRow {
            private wptDataTable tablewpt;
            
            internal wptRow(DataRowBuilder rb) : 
                    base(rb) {
                this.tablewpt = ((wptDataTable)(this.Table));
            }
            
            public decimal lat {
                get {
                    return ((decimal)(this[this.tablewpt.latColumn]));
                }
                set {
                    this[this.tablewpt.latColumn] = value;
                }
            }
            
            public decimal lon {
                get {
                    return ((decimal)(this[this.tablewpt.lonColumn]));
                }
                set {
                    this[this.tablewpt.lonColumn] = value;
                }
            }
            
            public decimal ele {
                get {
                    try {
                        return ((decimal)(this[this.tablewpt.eleColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tablewpt.eleColumn] = value;
                }
            }
            
            public System.DateTime time {
                get {
                    try {
                        return ((global::System.DateTime)(this[this.tablewpt.timeColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tablewpt.timeColumn] = value;
                }
            }
            
            public decimal magvar {
                get {
                    try {
                        return ((decimal)(this[this.tablewpt.magvarColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tablewpt.magvarColumn] = value;
                }
            }
            
            public decimal geoidheight {
                get {
                    try {
                        return ((decimal)(this[this.tablewpt.geoidheightColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tablewpt.geoidheightColumn] = value;
                }
            }
            
            public string name {
                get {
                    try {
                        return ((string)(this[this.tablewpt.nameColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tablewpt.nameColumn] = value;
                }
            }
            
            public string cmt {
                get {
                    try {
                        return ((string)(this[this.tablewpt.cmtColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tablewpt.cmtColumn] = value;
                }
            }
            
            public string desc {
                get {
                    try {
                        return ((string)(this[this.tablewpt.descColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tablewpt.descColumn] = value;
                }
            }
            
            public string src {
                get {
                    try {
                        return ((string)(this[this.tablewpt.srcColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tablewpt.srcColumn] = value;
                }
            }
            
            public string sym {
                get {
                    try {
                        return ((string)(this[this.tablewpt.symColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tablewpt.symColumn] = value;
                }
            }
            
            public string type {
                get {
                    try {
                        return ((string)(this[this.tablewpt.typeColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tablewpt.typeColumn] = value;
                }
            }
            
            public string fix {
                get {
                    try {
                        return ((string)(this[this.tablewpt.fixColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tablewpt.fixColumn] = value;
                }
            }
            
            public ulong sat {
                get {
                    try {
                        return ((ulong)(this[this.tablewpt.satColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tablewpt.satColumn] = value;
                }
            }
            
            public decimal hdop {
                get {
                    try {
                        return ((decimal)(this[this.tablewpt.hdopColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tablewpt.hdopColumn] = value;
                }
            }
            
            public decimal vdop {
                get {
                    try {
                        return ((decimal)(this[this.tablewpt.vdopColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tablewpt.vdopColumn] = value;
                }
            }
            
            public decimal pdop {
                get {
                    try {
                        return ((decimal)(this[this.tablewpt.pdopColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tablewpt.pdopColumn] = value;
                }
            }
            
            public decimal ageofdgpsdata {
                get {
                    try {
                        return ((decimal)(this[this.tablewpt.ageofdgpsdataColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tablewpt.ageofdgpsdataColumn] = value;
                }
            }
            
            public long dgpsid {
                get {
                    try {
                        return ((long)(this[this.tablewpt.dgpsidColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tablewpt.dgpsidColumn] = value;
                }
            }
            
            public gpxRow gpxRow {
                get {
                    return ((gpxRow)(this.GetParentRow(this.Table.ParentRelations["gpx_wpt"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["gpx_wpt"]);
                }
            }
            
            public bool IseleNull() {
                return this.IsNull(this.tablewpt.eleColumn);
            }
            
            public void SeteleNull() {
                this[this.tablewpt.eleColumn] = System.Convert.DBNull;
            }
            
            public bool IstimeNull() {
                return this.IsNull(this.tablewpt.timeColumn);
            }
            
            public void SettimeNull() {
                this[this.tablewpt.timeColumn] = System.Convert.DBNull;
            }
            
            public bool IsmagvarNull() {
                return this.IsNull(this.tablewpt.magvarColumn);
            }
            
            public void SetmagvarNull() {
                this[this.tablewpt.magvarColumn] = System.Convert.DBNull;
            }
            
            public bool IsgeoidheightNull() {
                return this.IsNull(this.tablewpt.geoidheightColumn);
            }
            
            public void SetgeoidheightNull() {
                this[this.tablewpt.geoidheightColumn] = System.Convert.DBNull;
            }
            
            public bool IsnameNull() {
                return this.IsNull(this.tablewpt.nameColumn);
            }
            
            public void SetnameNull() {
                this[this.tablewpt.nameColumn] = System.Convert.DBNull;
            }
            
            public bool IscmtNull() {
                return this.IsNull(this.tablewpt.cmtColumn);
            }
            
            public void SetcmtNull() {
                this[this.tablewpt.cmtColumn] = System.Convert.DBNull;
            }
            
            public bool IsdescNull() {
                return this.IsNull(this.tablewpt.descColumn);
            }
            
            public void SetdescNull() {
                this[this.tablewpt.descColumn] = System.Convert.DBNull;
            }
            
            public bool IssrcNull() {
                return this.IsNull(this.tablewpt.srcColumn);
            }
            
            public void SetsrcNull() {
                this[this.tablewpt.srcColumn] = System.Convert.DBNull;
            }
            
            public bool IssymNull() {
                return this.IsNull(this.tablewpt.symColumn);
            }
            
            public void SetsymNull() {
                this[this.tablewpt.symColumn] = System.Convert.DBNull;
            }
            
            public bool IstypeNull() {
                return this.IsNull(this.tablewpt.typeColumn);
            }
            
            public void SettypeNull() {
                this[this.tablewpt.typeColumn] = System.Convert.DBNull;
            }
            
            public bool IsfixNull() {
                return this.IsNull(this.tablewpt.fixColumn);
            }
            
            public void SetfixNull() {
                this[this.tablewpt.fixColumn] = System.Convert.DBNull;
            }
            
            public bool IssatNull() {
                return this.IsNull(this.tablewpt.satColumn);
            }
            
            public void SetsatNull() {
                this[this.tablewpt.satColumn] = System.Convert.DBNull;
            }
            
            public bool IshdopNull() {
                return this.IsNull(this.tablewpt.hdopColumn);
            }
            
            public void SethdopNull() {
                this[this.tablewpt.hdopColumn] = System.Convert.DBNull;
            }
            
            public bool IsvdopNull() {
                return this.IsNull(this.tablewpt.vdopColumn);
            }
            
            public void SetvdopNull() {
                this[this.tablewpt.vdopColumn] = System.Convert.DBNull;
            }
            
            public bool IspdopNull() {
                return this.IsNull(this.tablewpt.pdopColumn);
            }
            
            public void SetpdopNull() {
                this[this.tablewpt.pdopColumn] = System.Convert.DBNull;
            }
            
            public bool IsageofdgpsdataNull() {
                return this.IsNull(this.tablewpt.ageofdgpsdataColumn);
            }
            
            public void SetageofdgpsdataNull() {
                this[this.tablewpt.ageofdgpsdataColumn] = System.Convert.DBNull;
            }
            
            public bool IsdgpsidNull() {
                return this.IsNull(this.tablewpt.dgpsidColumn);
            }
            
            public void SetdgpsidNull() {
                this[this.tablewpt.dgpsidColumn] = System.Convert.DBNull;
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        public class wptRowChangeEvent : EventArgs {
            private wptRow eventRow;
            
            private DataRowAction eventAction;
            
            public wptRowChangeEvent(wptRow row, DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            public wptRow Row {
                get {
                    return this.eventRow;
                }
            }
            
            public DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        public class rteDataTable : DataTable, System.Collections.IEnumerable {
            private DataColumn columnname;
            
            private DataColumn columncmt;
            
            private DataColumn columndesc;
            
            private DataColumn columnsrc;
            
            private DataColumn columnnumber;
            
            private DataColumn columntype;
            
            private DataColumn columnrte_Id;

            private DataColumn columngpx_Id;

            internal rteDataTable() : 
                    base("rte") {
                this.InitClass();
            }
            
            internal rteDataTable(DataTable table) : 
                    base(table.TableName) {
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    base.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    base.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    base.Namespace = table.Namespace;
                }
                base.Prefix = table.Prefix;
                base.MinimumCapacity = table.MinimumCapacity;
                base.DisplayExpression = table.DisplayExpression;
            }

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [System.ComponentModel.Browsable(false)]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }
            
            internal DataColumn nameColumn {
                get {
                    return this.columnname;
                }
            }
            
            internal DataColumn cmtColumn {
                get {
                    return this.columncmt;
                }
            }
            
            internal DataColumn descColumn {
                get {
                    return this.columndesc;
                }
            }
            
            internal DataColumn srcColumn {
                get {
                    return this.columnsrc;
                }
            }
            
            internal DataColumn numberColumn {
                get {
                    return this.columnnumber;
                }
            }
            
            internal DataColumn typeColumn {
                get {
                    return this.columntype;
                }
            }
            
            internal DataColumn rte_IdColumn {
                get {
                    return this.columnrte_Id;
                }
            }
            
            internal DataColumn gpx_IdColumn
            {
                get
                {
                    return this.columngpx_Id;
                }
            }
            
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [System.Diagnostics.DebuggerHidden()]
            public rteRow this[int index] {
                get {
                    return ((rteRow)(this.Rows[index]));
                }
            }
            
            public event rteRowChangeEventHandler rteRowChanged;
            
            public event rteRowChangeEventHandler rteRowChanging;
            
            public event rteRowChangeEventHandler rteRowDeleted;
            
            public event rteRowChangeEventHandler rteRowDeleting;
            
            public void AddrteRow(rteRow row) {
                this.Rows.Add(row);
            }
            
            public rteRow AddrteRow(string name, string cmt, string desc, string src, ulong number, string type, gpxRow parentgpxRowBygpx_rte) {
                rteRow rowrteRow = ((rteRow)(this.NewRow()));
                rowrteRow.ItemArray = new object[] {
                        name,
                        cmt,
                        desc,
                        src,
                        number,
                        type,
                        null,
                        parentgpxRowBygpx_rte[2]};
                this.Rows.Add(rowrteRow);
                return rowrteRow;
            }
            
            public System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }
            
            public override DataTable Clone() {
                rteDataTable cln = ((rteDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            protected override DataTable CreateInstance() {
                return new rteDataTable();
            }
            
            internal void InitVars() {
                this.columnname = base.Columns["name"];
                this.columncmt = base.Columns["cmt"];
                this.columndesc = base.Columns["desc"];
                this.columnsrc = base.Columns["src"];
                this.columnnumber = base.Columns["number"];
                this.columntype = base.Columns["type"];
                this.columnrte_Id = base.Columns["rte_Id"];
                this.columngpx_Id = base.Columns["gpx_Id"];
            }
            
            private void InitClass() {
                this.columnname = new DataColumn("name", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnname);
                this.columncmt = new DataColumn("cmt", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columncmt);
                this.columndesc = new DataColumn("desc", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columndesc);
                this.columnsrc = new DataColumn("src", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnsrc);
                this.columnnumber = new DataColumn("number", typeof(ulong), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnnumber);
                this.columntype = new DataColumn("type", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columntype);
                this.columnrte_Id = new DataColumn("rte_Id", typeof(int), null, System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnrte_Id);
                this.columngpx_Id = new DataColumn("gpx_Id", typeof(int), null, System.Data.MappingType.Hidden);
                base.Columns.Add(this.columngpx_Id);
                this.Constraints.Add(new UniqueConstraint("Constraint1", new DataColumn[] {
                                this.columnrte_Id}, true));
                this.columnrte_Id.AutoIncrement = true;
                this.columnrte_Id.AllowDBNull = false;
                this.columnrte_Id.Unique = true;
            }
            
            public rteRow NewrteRow() {
                return ((rteRow)(this.NewRow()));
            }
            
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new rteRow(builder);
            }
            
            protected override System.Type GetRowType() {
                return typeof(rteRow);
            }
            
            protected override void OnRowChanged(DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.rteRowChanged != null)) {
                    this.rteRowChanged(this, new rteRowChangeEvent(((rteRow)(e.Row)), e.Action));
                }
            }
            
            protected override void OnRowChanging(DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.rteRowChanging != null)) {
                    this.rteRowChanging(this, new rteRowChangeEvent(((rteRow)(e.Row)), e.Action));
                }
            }
            
            protected override void OnRowDeleted(DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.rteRowDeleted != null)) {
                    this.rteRowDeleted(this, new rteRowChangeEvent(((rteRow)(e.Row)), e.Action));
                }
            }
            
            protected override void OnRowDeleting(DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.rteRowDeleting != null)) {
                    this.rteRowDeleting(this, new rteRowChangeEvent(((rteRow)(e.Row)), e.Action));
                }
            }
            
            public void RemoverteRow(rteRow row) {
                this.Rows.Remove(row);
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        public partial class rteRow : DataRow {
            private rteDataTable tablerte;
            
            internal rteRow(DataRowBuilder rb) : 
                    base(rb) {
                this.tablerte = ((rteDataTable)(this.Table));
            }
            
            public string name {
                get {
                    try {
                        return ((string)(this[this.tablerte.nameColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tablerte.nameColumn] = value;
                }
            }
            
            public string cmt {
                get {
                    try {
                        return ((string)(this[this.tablerte.cmtColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tablerte.cmtColumn] = value;
                }
            }
            
            public string desc {
                get {
                    try {
                        return ((string)(this[this.tablerte.descColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tablerte.descColumn] = value;
                }
            }
            
            public string src {
                get {
                    try {
                        return ((string)(this[this.tablerte.srcColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tablerte.srcColumn] = value;
                }
            }
        }
        
        private gpxDataTable tablegpx;
        
        private wptDataTable tablewpt;
        
        private rteDataTable tablerte;
        
        private trkDataTable tabletrk;
        
        private trksegDataTable tabletrkseg;
        
        private trkptDataTable tabletrkpt;
        
        /// <summary>
        /// The GPX 1.1 tables that hold points: gpx with its wpt, rte and trk children, and
        /// trk, trkseg, trkpt nested under one another in the GPX 1.1 namespace.
        /// </summary>
        public GPX_1_1() {
            this.InitClass();
        }
        
        public gpxDataTable gpx {
            get {
                return this.tablegpx;
            }
        }
        
        public wptDataTable wpt {
            get {
                return this.tablewpt;
            }
        }
        
        public rteDataTable rte {
            get {
                return this.tablerte;
            }
        }
        
        public trkDataTable trk {
            get {
                return this.tabletrk;
            }
        }
        
        public trksegDataTable trkseg {
            get {
                return this.tabletrkseg;
            }
        }
        
        public trkptDataTable trkpt {
            get {
                return this.tabletrkpt;
            }
        }
        
        private void InitClass() {
            this.DataSetName = "GPX_1_1";
            this.Namespace = "http://www.topografix.com/GPX/1/1";
            this.Locale = new System.Globalization.CultureInfo("en-US");
            this.tablegpx = new gpxDataTable();
            base.Tables.Add(this.tablegpx);
            this.tablewpt = new wptDataTable();
            base.Tables.Add(this.tablewpt);
            this.tablerte = new rteDataTable();
            base.Tables.Add(this.tablerte);
            this.tabletrk = new trkDataTable();
            base.Tables.Add(this.tabletrk);
            this.tabletrkseg = new trksegDataTable();
            base.Tables.Add(this.tabletrkseg);
            this.tabletrkpt = new trkptDataTable();
            base.Tables.Add(this.tabletrkpt);
            this.AddNestedRelation("gpx_wpt", this.tablegpx.gpx_IdColumn, this.tablewpt.gpx_IdColumn);
            this.AddNestedRelation("gpx_rte", this.tablegpx.gpx_IdColumn, this.tablerte.gpx_IdColumn);
            this.AddNestedRelation("gpx_trk", this.tablegpx.gpx_IdColumn, this.tabletrk.gpx_IdColumn);
            this.AddNestedRelation("trk_trkseg", this.tabletrk.trk_IdColumn, this.tabletrkseg.trk_IdColumn);
            this.AddNestedRelation("trkseg_trkpt", this.tabletrkseg.trkseg_IdColumn, this.tabletrkpt.trkseg_IdColumn);
        }
        
        private void AddNestedRelation(string name, DataColumn parent, DataColumn child) {
            this.Relations.Add(new DataRelation(name, new DataColumn[] {
                            parent}, new DataColumn[] {
                            child}, false));
            this.Relations[name].Nested = true;
        }
        
        public partial class wptDataTable : DataTable, System.Collections.IEnumerable {
            private DataColumn columnlat;
            private DataColumn columnlon;
            private DataColumn columnele;
            private DataColumn columntime;
            private DataColumn columnmagvar;
            private DataColumn columngeoidheight;
            private DataColumn columnname;
            private DataColumn columncmt;
            private DataColumn columndesc;
            private DataColumn columnsrc;
            private DataColumn columnsym;
            private DataColumn columntype;
            private DataColumn columnfix;
            private DataColumn columnsat;
            private DataColumn columnhdop;
            private DataColumn columnvdop;
            private DataColumn columnpdop;
            private DataColumn columnageofdgpsdata;
            private DataColumn columndgpsid;
            private DataColumn columngpx_Id;
            
            private wptRowChangeEventHandler wptRowChangedEvent;
            private wptRowChangeEventHandler wptRowChangingEvent;
            private wptRowChangeEventHandler wptRowDeletedEvent;
            private wptRowChangeEventHandler wptRowDeletingEvent;
            
            internal wptDataTable() : 
                    base("wpt") {
                this.InitClass();
            }
            
            [System.ComponentModel.Browsable(false)]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }
            
            internal DataColumn latColumn { get { return this.columnlat; } }
            internal DataColumn lonColumn { get { return this.columnlon; } }
            internal DataColumn eleColumn { get { return this.columnele; } }
            internal DataColumn timeColumn { get { return this.columntime; } }
            internal DataColumn magvarColumn { get { return this.columnmagvar; } }
            internal DataColumn geoidheightColumn { get { return this.columngeoidheight; } }
            internal DataColumn nameColumn { get { return this.columnname; } }
            internal DataColumn cmtColumn { get { return this.columncmt; } }
            internal DataColumn descColumn { get { return this.columndesc; } }
            internal DataColumn srcColumn { get { return this.columnsrc; } }
            internal DataColumn symColumn { get { return this.columnsym; } }
            internal DataColumn typeColumn { get { return this.columntype; } }
            internal DataColumn fixColumn { get { return this.columnfix; } }
            internal DataColumn satColumn { get { return this.columnsat; } }
            internal DataColumn hdopColumn { get { return this.columnhdop; } }
            internal DataColumn vdopColumn { get { return this.columnvdop; } }
            internal DataColumn pdopColumn { get { return this.columnpdop; } }
            internal DataColumn ageofdgpsdataColumn { get { return this.columnageofdgpsdata; } }
            internal DataColumn dgpsidColumn { get { return this.columndgpsid; } }
        }
        
        public partial class trkptDataTable : DataTable, System.Collections.IEnumerable {
            private DataColumn columnlat;
            private DataColumn columnlon;
            private DataColumn columnele;
            private DataColumn columntime;
            private DataColumn columnmagvar;
            private DataColumn columngeoidheight;
            private DataColumn columnname;
            private DataColumn columncmt;
            private DataColumn columndesc;
            private DataColumn columnsrc;
            private DataColumn columnsym;
            private DataColumn columntype;
            private DataColumn columnfix;
            private DataColumn columnsat;
            private DataColumn columnhdop;
            private DataColumn columnvdop;
            private DataColumn columnpdop;
            private DataColumn columnageofdgpsdata;
            private DataColumn columndgpsid;
            private DataColumn columntrkseg_Id;
            
            private trkptRowChangeEventHandler trkptRowChangedEvent;
            private trkptRowChangeEventHandler trkptRowChangingEvent;
            private trkptRowChangeEventHandler trkptRowDeletedEvent;
            private trkptRowChangeEventHandler trkptRowDeletingEvent;
            
            internal trkptDataTable() : 
                    base("trkpt") {
                this.InitClass();
            }
            
            [System.ComponentModel.Browsable(false)]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }
            
            internal DataColumn latColumn { get { return this.columnlat; } }
            internal DataColumn lonColumn { get { return this.columnlon; } }
            internal DataColumn eleColumn { get { return this.columnele; } }
            internal DataColumn timeColumn { get { return this.columntime; } }
            internal DataColumn magvarColumn { get { return this.columnmagvar; } }
            internal DataColumn geoidheightColumn { get { return this.columngeoidheight; } }
            internal DataColumn nameColumn { get { return this.columnname; } }
            internal DataColumn cmtColumn { get { return this.columncmt; } }
            internal DataColumn descColumn { get { return this.columndesc; } }
            internal DataColumn srcColumn { get { return this.columnsrc; } }
            internal DataColumn symColumn { get { return this.columnsym; } }
            internal DataColumn typeColumn { get { return this.columntype; } }
            internal DataColumn fixColumn { get { return this.columnfix; } }
            internal DataColumn satColumn { get { return this.columnsat; } }
            internal DataColumn hdopColumn { get { return this.columnhdop; } }
            internal DataColumn vdopColumn { get { return this.columnvdop; } }
            internal DataColumn pdopColumn { get { return this.columnpdop; } }
            internal DataColumn ageofdgpsdataColumn { get { return this.columnageofdgpsdata; } }
            internal DataColumn dgpsidColumn { get { return this.columndgpsid; } }
            internal DataColumn trkseg_IdColumn { get { return this.columntrkseg_Id; } }
            
            public void AddtrkptRow(trkptRow row) {
                this.Rows.Add(row);
            }
            
            public trkptRow NewtrkptRow() {
                return ((trkptRow)(this.NewRow()));
            }
            
            public System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }
            
            protected override DataTable CreateInstance() {
                return new trkptDataTable();
            }
            
            private void InitClass() {
                this.columnlat = new DataColumn("lat", typeof(decimal), null, System.Data.MappingType.Attribute);
                base.Columns.Add(this.columnlat);
                this.columnlon = new DataColumn("lon", typeof(decimal), null, System.Data.MappingType.Attribute);
                base.Columns.Add(this.columnlon);
                this.columnele = new DataColumn("ele", typeof(decimal), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnele);
                this.columntime = new DataColumn("time", typeof(global::System.DateTime), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columntime);
                this.columnmagvar = new DataColumn("magvar", typeof(decimal), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnmagvar);
                this.columngeoidheight = new DataColumn("geoidheight", typeof(decimal), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columngeoidheight);
                this.columnname = new DataColumn("name", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnname);
                this.columncmt = new DataColumn("cmt", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columncmt);
                this.columndesc = new DataColumn("desc", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columndesc);
                this.columnsrc = new DataColumn("src", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnsrc);
                this.columnsym = new DataColumn("sym", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnsym);
                this.columntype = new DataColumn("type", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columntype);
                this.columnfix = new DataColumn("fix", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnfix);
                this.columnsat = new DataColumn("sat", typeof(ulong), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnsat);
                this.columnhdop = new DataColumn("hdop", typeof(decimal), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnhdop);
                this.columnvdop = new DataColumn("vdop", typeof(decimal), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnvdop);
                this.columnpdop = new DataColumn("pdop", typeof(decimal), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnpdop);
                this.columnageofdgpsdata = new DataColumn("ageofdgpsdata", typeof(decimal), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnageofdgpsdata);
                this.columndgpsid = new DataColumn("dgpsid", typeof(long), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columndgpsid);
                this.columntrkseg_Id = new DataColumn("trkseg_Id", typeof(int), null, System.Data.MappingType.Hidden);
                base.Columns.Add(this.columntrkseg_Id);
                this.columnlat.AllowDBNull = false;
                this.columnlat.Namespace = "";
                this.columnlon.AllowDBNull = false;
                this.columnlon.Namespace = "";
            }
            
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new trkptRow(builder);
            }
            
            protected override System.Type GetRowType() {
                return typeof(trkptRow);
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        public class gpxDataTable : DataTable {
            private DataColumn columnversion;
            private DataColumn columncreator;
            private DataColumn columngpx_Id;
            
            internal gpxDataTable() : 
                    base("gpx") {
                this.columnversion = new DataColumn("version", typeof(string), null, System.Data.MappingType.Attribute);
                base.Columns.Add(this.columnversion);
                this.columncreator = new DataColumn("creator", typeof(string), null, System.Data.MappingType.Attribute);
                base.Columns.Add(this.columncreator);
                this.columngpx_Id = new DataColumn("gpx_Id", typeof(int), null, System.Data.MappingType.Hidden);
                base.Columns.Add(this.columngpx_Id);
                this.columnversion.Namespace = "";
                this.columncreator.Namespace = "";
                this.columngpx_Id.AutoIncrement = true;
                this.columngpx_Id.AllowDBNull = false;
                this.columngpx_Id.Unique = true;
            }
            
            internal DataColumn versionColumn { get { return this.columnversion; } }
            internal DataColumn creatorColumn { get { return this.columncreator; } }
            internal DataColumn gpx_IdColumn { get { return this.columngpx_Id; } }
            
            protected override DataTable CreateInstance() {
                return new gpxDataTable();
            }
            
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new gpxRow(builder);
            }
            
            protected override System.Type GetRowType() {
                return typeof(gpxRow);
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        public class trkDataTable : DataTable {
            private DataColumn columnname;
            private DataColumn columntrk_Id;
            private DataColumn columngpx_Id;
            
            internal trkDataTable() : 
                    base("trk") {
                this.columnname = new DataColumn("name", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnname);
                this.columntrk_Id = new DataColumn("trk_Id", typeof(int), null, System.Data.MappingType.Hidden);
                base.Columns.Add(this.columntrk_Id);
                this.columngpx_Id = new DataColumn("gpx_Id", typeof(int), null, System.Data.MappingType.Hidden);
                base.Columns.Add(this.columngpx_Id);
                this.columntrk_Id.AutoIncrement = true;
                this.columntrk_Id.AllowDBNull = false;
                this.columntrk_Id.Unique = true;
            }
            
            internal DataColumn nameColumn { get { return this.columnname; } }
            internal DataColumn trk_IdColumn { get { return this.columntrk_Id; } }
            internal DataColumn gpx_IdColumn { get { return this.columngpx_Id; } }
            
            protected override DataTable CreateInstance() {
                return new trkDataTable();
            }
            
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new trkRow(builder);
            }
            
            protected override System.Type GetRowType() {
                return typeof(trkRow);
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        public class trksegDataTable : DataTable {
            private DataColumn columntrkseg_Id;
            private DataColumn columntrk_Id;
            
            internal trksegDataTable() : 
                    base("trkseg") {
                this.columntrkseg_Id = new DataColumn("trkseg_Id", typeof(int), null, System.Data.MappingType.Hidden);
                base.Columns.Add(this.columntrkseg_Id);
                this.columntrk_Id = new DataColumn("trk_Id", typeof(int), null, System.Data.MappingType.Hidden);
                base.Columns.Add(this.columntrk_Id);
                this.columntrkseg_Id.AutoIncrement = true;
                this.columntrkseg_Id.AllowDBNull = false;
                this.columntrkseg_Id.Unique = true;
            }
            
            internal DataColumn trkseg_IdColumn { get { return this.columntrkseg_Id; } }
            internal DataColumn trk_IdColumn { get { return this.columntrk_Id; } }
            
            protected override DataTable CreateInstance() {
                return new trksegDataTable();
            }
            
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new trksegRow(builder);
            }
            
            protected override System.Type GetRowType() {
                return typeof(trksegRow);
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        public class gpxRow : DataRow {
            internal gpxRow(DataRowBuilder rb) : 
                    base(rb) {
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        public class trkRow : DataRow {
            internal trkRow(DataRowBuilder rb) : 
                    base(rb) {
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        public class trksegRow : DataRow {
            internal trksegRow(DataRowBuilder rb) : 
                    base(rb) {
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        public class rteptRow : DataRow {
            internal rteptRow(DataRowBuilder rb) : 
                    base(rb) {
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        public class metadataRow : DataRow {
            internal metadataRow(DataRowBuilder rb) : 
                    base(rb) {
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        public class authorRow : DataRow {
            internal authorRow(DataRowBuilder rb) : 
                    base(rb) {
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        public class emailRow : DataRow {
            internal emailRow(DataRowBuilder rb) : 
                    base(rb) {
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        public class copyrightRow : DataRow {
            internal copyrightRow(DataRowBuilder rb) : 
                    base(rb) {
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        public class boundsRow : DataRow {
            internal boundsRow(DataRowBuilder rb) : 
                    base(rb) {
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        public class gpxRowChangeEvent : EventArgs {
            private gpxRow eventRow;
            
            private DataRowAction eventAction;
            
            public gpxRowChangeEvent(gpxRow row, DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            public gpxRow Row { get { return this.eventRow; } }
            
            public DataRowAction Action { get { return this.eventAction; } }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        public class metadataRowChangeEvent : EventArgs {
            private metadataRow eventRow;
            
            private DataRowAction eventAction;
            
            public metadataRowChangeEvent(metadataRow row, DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            public metadataRow Row { get { return this.eventRow; } }
            
            public DataRowAction Action { get { return this.eventAction; } }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        public class authorRowChangeEvent : EventArgs {
            private authorRow eventRow;
            
            private DataRowAction eventAction;
            
            public authorRowChangeEvent(authorRow row, DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            public authorRow Row { get { return this.eventRow; } }
            
            public DataRowAction Action { get { return this.eventAction; } }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        public class emailRowChangeEvent : EventArgs {
            private emailRow eventRow;
            
            private DataRowAction eventAction;
            
            public emailRowChangeEvent(emailRow row, DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            public emailRow Row { get { return this.eventRow; } }
            
            public DataRowAction Action { get { return this.eventAction; } }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        public class copyrightRowChangeEvent : EventArgs {
            private copyrightRow eventRow;
            
            private DataRowAction eventAction;
            
            public copyrightRowChangeEvent(copyrightRow row, DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            public copyrightRow Row { get { return this.eventRow; } }
            
            public DataRowAction Action { get { return this.eventAction; } }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        public class boundsRowChangeEvent : EventArgs {
            private boundsRow eventRow;
            
            private DataRowAction eventAction;
            
            public boundsRowChangeEvent(boundsRow row, DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            public boundsRow Row { get { return this.eventRow; } }
            
            public DataRowAction Action { get { return this.eventAction; } }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        public class rteRowChangeEvent : EventArgs {
            private rteRow eventRow;
            
            private DataRowAction eventAction;
            
            public rteRowChangeEvent(rteRow row, DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            public rteRow Row { get { return this.eventRow; } }
            
            public DataRowAction Action { get { return this.eventAction; } }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        public class rteptRowChangeEvent : EventArgs {
            private rteptRow eventRow;
            
            private DataRowAction eventAction;
            
            public rteptRowChangeEvent(rteptRow row, DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            public rteptRow Row { get { return this.eventRow; } }
            
            public DataRowAction Action { get { return this.eventAction; } }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        public class trkRowChangeEvent : EventArgs {
            private trkRow eventRow;
            
            private DataRowAction eventAction;
            
            public trkRowChangeEvent(trkRow row, DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            public trkRow Row { get { return this.eventRow; } }
            
            public DataRowAction Action { get { return this.eventAction; } }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        public class trksegRowChangeEvent : EventArgs {
            private trksegRow eventRow;
            
            private DataRowAction eventAction;
            
            public trksegRowChangeEvent(trksegRow row, DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            public trksegRow Row { get { return this.eventRow; } }
            
            public DataRowAction Action { get { return this.eventAction; } }
        }
    }
}

#pragma warning restore 1591
