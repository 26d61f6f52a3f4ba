/*
 * Wraps a CircularFIFO of GPS fixes behind one lock, so adds, counts and lookups from different
 * threads do not overlap. Lookups return copies built while the lock is held.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
namespace DxDvrCapture.Core.Base.Gps
{
  public class GpsInfoList
  {
    protected CircularFIFO<GpsInfo> lstGpsInfo;
    protected object lstLocker;

    public GpsInfoList(int size)
    {
      this.lstGpsInfo = new CircularFIFO<GpsInfo>(size);
      this.lstLocker = new object();
    }

    public void Add(GpsInfo gpsInfo)
    {
      lock (this.lstLocker)
        this.lstGpsInfo.Add(gpsInfo);
    }

    public int Count()
    {
      lock (this.lstLocker)
        return this.lstGpsInfo.Count();
    }

    /// <summary>
    /// Enumerates a copy taken under the lock, so fixes added meanwhile do not disturb it.
    /// </summary>
    public IEnumerator Get()
    {
      lock (this.lstLocker)
        return this.lstGpsInfo.ToList().GetEnumerator();
    }

    /// <summary>
    /// Compares only the time of day and ignores the date, with both bounds inclusive; a range that
    /// crosses midnight, such as 23:59 to 00:01, has its start after its end and matches nothing.
    /// </summary>
    public List<GpsInfo> Get(DateTime start, DateTime end)
    {
      lock (this.lstLocker)
        return this.lstGpsInfo.Where(x => x.Date.TimeOfDay >= start.TimeOfDay && x.Date.TimeOfDay <= end.TimeOfDay).ToList();
    }

    /// <summary>
    /// Matches on hour, minute and second only and returns the oldest such fix, or null if none
    /// matches.
    /// </summary>
    public GpsInfo Get(DateTime date)
    {
      lock (this.lstLocker)
        return this.lstGpsInfo.Where(x => x.Date.Hour == date.Hour && x.Date.Minute == date.Minute && x.Date.Second == date.Second).FirstOrDefault();
    }
  }
}
