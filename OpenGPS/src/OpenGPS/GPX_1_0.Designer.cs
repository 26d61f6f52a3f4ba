namespace OpenGPS {
    using System.Data;
    using System;
    
    
    /// <summary>
    /// Typed data set for GPX 1.0 tracks (trk, trkseg, trkpt). The data set element is gpx in the
    /// GPX 1.0 namespace, and segments and points nest under their parents, so WriteXml gives a
    /// GPX 1.0 document and ReadXml of one fills trkpt.
    /// </summary>
    public class GPX_1_0 : DataSet {
        private trkDataTable tabletrk;
        
        private trksegDataTable tabletrkseg;
        
        private trkptDataTable tabletrkpt;
        
        public GPX_1_0() : this("http://www.topografix.com/GPX/1/0") {
        }
        
        protected GPX_1_0(string ns) {
            this.DataSetName = "gpx";
            this.Namespace = ns;
            this.Locale = new System.Globalization.CultureInfo("en-US");
            this.tabletrk = new trkDataTable();
            base.Tables.Add(this.tabletrk);
            this.tabletrkseg = new trksegDataTable();
            base.Tables.Add(this.tabletrkseg);
            this.tabletrkpt = new trkptDataTable();
            base.Tables.Add(this.tabletrkpt);
            this.Relations.Add(new DataRelation("trk_trkseg", new DataColumn[] {
                            this.tabletrk.trk_IdColumn}, new DataColumn[] {
                            this.tabletrkseg.trk_IdColumn}, false));
            this.Relations["trk_trkseg"].Nested = true;
            this.Relations.Add(new DataRelation("trkseg_trkpt", new DataColumn[] {
                            this.tabletrkseg.trkseg_IdColumn}, new DataColumn[] {
                            this.tabletrkpt.trkseg_IdColumn}, false));
            this.Relations["trkseg_trkpt"].Nested = true;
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
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        public class trkDataTable : DataTable {
            private DataColumn columnname;
            
            private DataColumn columntrk_Id;
            
            internal trkDataTable() : 
                    base("trk") {
                this.columnname = new DataColumn("name", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnname);
                this.columntrk_Id = new DataColumn("trk_Id", typeof(int), null, System.Data.MappingType.Hidden);
                base.Columns.Add(this.columntrk_Id);
                this.columntrk_Id.AutoIncrement = true;
                this.columntrk_Id.AllowDBNull = false;
                this.columntrk_Id.Unique = true;
            }
            
            internal DataColumn trk_IdColumn {
                get {
                    return this.columntrk_Id;
                }
            }
            
            public void AddtrkRow(trkRow row) {
                this.Rows.Add(row);
            }
            
            public trkRow NewtrkRow() {
                return ((trkRow)(this.NewRow()));
            }
            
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
            
            internal DataColumn trkseg_IdColumn {
                get {
                    return this.columntrkseg_Id;
                }
            }
            
            internal DataColumn trk_IdColumn {
                get {
                    return this.columntrk_Id;
                }
            }
            
            public void AddtrksegRow(trksegRow row) {
                this.Rows.Add(row);
            }
            
            public trksegRow NewtrksegRow() {
                return ((trksegRow)(this.NewRow()));
            }
            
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
        public class trkptDataTable : DataTable {
            private DataColumn columnlat;
            
            private DataColumn columnlon;
            
            private DataColumn columnele;
            
            private DataColumn columntime;
            
            private DataColumn columntrkseg_Id;
            
            internal trkptDataTable() : 
                    base("trkpt") {
                this.columnlat = new DataColumn("lat", typeof(decimal), null, System.Data.MappingType.Attribute);
                base.Columns.Add(this.columnlat);
                this.columnlon = new DataColumn("lon", typeof(decimal), null, System.Data.MappingType.Attribute);
                base.Columns.Add(this.columnlon);
                this.columnele = new DataColumn("ele", typeof(decimal), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnele);
                this.columntime = new DataColumn("time", typeof(global::System.DateTime), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columntime);
                this.columntrkseg_Id = new DataColumn("trkseg_Id", typeof(int), null, System.Data.MappingType.Hidden);
                base.Columns.Add(this.columntrkseg_Id);
                this.columnlat.AllowDBNull = false;
                this.columnlat.Namespace = "";
                this.columnlon.AllowDBNull = false;
                this.columnlon.Namespace = "";
            }
            
            internal DataColumn latColumn {
                get {
                    return this.columnlat;
                }
            }
            
            internal DataColumn lonColumn {
                get {
                    return this.columnlon;
                }
            }
            
            internal DataColumn eleColumn {
                get {
                    return this.columnele;
                }
            }
            
            internal DataColumn timeColumn {
                get {
                    return this.columntime;
                }
            }
            
            internal DataColumn trkseg_IdColumn {
                get {
                    return this.columntrkseg_Id;
                }
            }
            
            public void AddtrkptRow(trkptRow row) {
                this.Rows.Add(row);
            }
            
            public trkptRow NewtrkptRow() {
                return ((trkptRow)(this.NewRow()));
            }
            
            protected override DataTable CreateInstance() {
                return new trkptDataTable();
            }
            
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new trkptRow(builder);
            }
            
            protected override System.Type GetRowType() {
                return typeof(trkptRow);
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
            
            public trkRow trkRow {
                get {
                    return ((trkRow)(this.GetParentRow(this.Table.ParentRelations["trk_trkseg"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["trk_trkseg"]);
                }
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        public class trkptRow : DataRow {
            private trkptDataTable tabletrkpt;
            
            internal trkptRow(DataRowBuilder rb) : 
                    base(rb) {
                this.tabletrkpt = ((trkptDataTable)(this.Table));
            }
            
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
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("Cannot get value because it is DBNull.", e);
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
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("Cannot get value because it is DBNull.", e);
                    }
                }
                set {
                    this[this.tabletrkpt.timeColumn] = value;
                }
            }
            
            public trksegRow trksegRow {
                get {
                    return ((trksegRow)(this.GetParentRow(this.Table.ParentRelations["trkseg_trkpt"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["trkseg_trkpt"]);
                }
            }
        }
    }
}
