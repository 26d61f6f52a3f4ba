/*
 * Holds a fixed latitude, longitude and time and loads arrays of them from GPX files.
 * GetTrackPoints reads the root element's namespace to choose a typed DataSet for one of three GPX
 * schemas. It then reloads the whole file into that DataSet and turns the filtered, sorted rows of
 * its trkpt table into TrackPoint objects. Equality and hashing use all three values.
 */
using System;
using System.Data;
using System.Xml;
using System.Collections;

namespace OpenGPS
{
	public class TrackPoint
	{
		private float lon;
		private float lat;
		private DateTime time;

		public TrackPoint(DataRowView dr)
		{
			// The row holds the coordinates as decimal, and they are narrowed to float; a null
			// time becomes DateTime.MinValue.
			lon=(float)(decimal)dr["lon"];
			lat=(float)(decimal)dr["lat"];
			time=DateTime.MinValue;
			if(!(dr["time"] is DBNull))
				time=(DateTime)dr["time"];
		}
		public TrackPoint(float lat, float lon, DateTime time)
		{
			this.lat=lat;
			this.lon=lon;
			this.time=time;
		}

		public float Lon
		{
			get
			{
				return lon;
			}
		}
		public float Lat
		{
			get
			{
				return lat;
			}
		}
		public DateTime Time
		{
			get
			{
				return time;
			}
		}

		public override bool Equals(System.Object obj)
		{
			TrackPoint tp=obj as TrackPoint;
			if (tp == null)
				return false;
			if((System.Object)tp == (System.Object)this)
				return true;
			if(!tp.Lat.Equals(Lat))
				return false;
			if(!tp.Lon.Equals(Lon))
				return false;
			return tp.Time.Equals(Time);
		}

		public override int GetHashCode()
		{
			return Lat.GetHashCode() ^ Lon.GetHashCode() ^ Time.GetHashCode();
		}

		public override string ToString()
		{
			return time.ToString();
		}

		private static void ReadXml(DataSet ds, string path)
		{
			XmlTextReader reader=new XmlTextReader(path);
			// With no resolver, external resources such as DTDs are not fetched while reading.
			reader.XmlResolver=null;
			try
			{
				ds.ReadXml(reader);
			}
			finally
			{
				reader.Close();
			}
		}

		public static TrackPoint[] GetTrackPoints(string path, string filter, string sort)
		{
			XmlTextReader xtr=new XmlTextReader(path);
			xtr.XmlResolver=null;
			DataSet ds=null;
			DataTable dt=null;
			DataView dv=null;
			try
			{
				// Advances to the root element, whose namespace picks the schema.
				do
				{
					xtr.Read();
				} while(xtr.NodeType != System.Xml.XmlNodeType.Element);
			}
			catch
			{
				xtr.Close();
				throw;
			}
			// Namespaces are matched by prefix; an unrecognised one leaves dt null, and the method
			// returns null.
			if(xtr.NamespaceURI.StartsWith("http://www.cetusgps.dk/gpx/1.0"))
			{
				xtr.Close();
				ds=new Cetus_GPX_1_0();
				ReadXml(ds, path);
				dt=ds.Tables["trkpt"];
			}
			if(xtr.NamespaceURI.StartsWith("http://www.topografix.com/GPX/1/0"))
			{
				xtr.Close();
				ds=new GPX_1_0();
				ReadXml(ds, path);
				dt=ds.Tables["trkpt"];
			}
			if(xtr.NamespaceURI.StartsWith("http://www.topografix.com/GPX/1/1"))
			{
				xtr.Close();
				ds=new GPX_1_1();
				ReadXml(ds, path);
				dt=ds.Tables["trkpt"];
			}
			xtr.Close();
			if(dt== null)
				return null;
			// filter and sort are DataView row-filter and sort expressions; deleted rows are left
			// out.
			dv=new DataView(dt,filter, sort, DataViewRowState.Added |
				DataViewRowState.ModifiedCurrent |
				DataViewRowState.Unchanged);
			ArrayList points=new ArrayList(dv.Count);
			foreach(DataRowView drv in dv)
				points.Add(new TrackPoint(drv));
			return (TrackPoint[])(points.ToArray(typeof(TrackPoint)));
		}

	}
}
