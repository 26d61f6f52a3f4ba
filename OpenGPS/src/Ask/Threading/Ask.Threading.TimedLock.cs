using System;
using System.Threading;
using System.Runtime.Serialization;

namespace Ask.Threading {
	/// <summary>
	/// A struct, so taking the lock allocates nothing; it must be disposed exactly once, on the
	/// same thread that took it, or the monitor stays held or Exit throws.
	/// </summary>
	public struct TimedLock : IDisposable {
		#region static helpers 
		/// Lock the given object.  This method will block until it can aquire the lock, with a default timeout of 10 seconds.
		/// <param name="o">The object to lock</param>
		/// <returns>A TimedLock object, which must be disposed to release the lock</returns>
		/// <exception cref="LockTimeoutException">If the lock request is not satisfied within timeout</exception>
		/// <remarks>
		/// Use this only for basic locking.  To use conditional variables
		/// (Wait() and Pulse()) use the methods on System.Threading.Monitor.
		/// </remarks>
		/// <example>
		/// using(TimedLock.Lock(obj)) { doStuff(); }
		/// </example>
		/// <seealso cref="TimedLock.Lock(Object,uint)"/>
		/// <seealso cref="TimedLock.Lock(Object,TimeSpan)"/>
		public static TimedLock Lock(Object o) {
			return Lock(o, TimeSpan.FromSeconds(10));
		}

		/// Lock the given object.  This method will block until it can aquire the lock or timeout expires.
		/// <param name="o">The object to lock</param>
		/// <param name="milliseconds">Number of milliseconds to wait for a lock</param> 
		/// <returns>A TimedLock object, which must be disposed to release the lock</returns>
		/// <exception cref="LockTimeoutException">If the lock request is not satisfied in milliseconds</exception>
		/// <remarks>
		/// Use this only for basic locking.  To use conditional variables
		/// (Wait() and Pulse()) use the methods on System.Threading.Monitor.
		/// </remarks>
		/// <example>
		/// using(TimedLock.Lock(obj)) { doStuff(); }
		/// </example>
		/// <seealso cref="TimedLock.Lock(Object)"/>
		/// <seealso cref="TimedLock.Lock(Object,TimeSpan)"/>
		public static TimedLock Lock(Object o, uint milliseconds) {
			// One millisecond is 10000 ticks, so 5000 ms becomes 50,000,000 ticks.
			return Lock(o, new TimeSpan(10000L * milliseconds));
		}

		/// Lock the given object.  This method will block until it can aquire the lock or timeout expires.
		/// <param name="o">The object to lock</param>
		/// <param name="timeout">Timeout span for wait</param> 
		/// <returns>A TimedLock object, which must be disposed to release the lock</returns>
		/// <exception cref="LockTimeoutException">If the lock request is not satisfied in timeout</exception>
		/// <remarks>
		/// Use this only for basic locking.  To use conditional variables
		/// (Wait() and Pulse()) use the methods on System.Threading.Monitor.
		/// </remarks>
		/// <example>
		/// using(TimedLock.Lock(obj)) { doStuff(); }
		/// </example>
		/// <seealso cref="TimedLock.Lock(Object)"/>
		/// <seealso cref="TimedLock.Lock(Object,uint)"/>
		public static TimedLock Lock(Object o, TimeSpan timeout) {
			// The struct is built before entering so the object it carries is the one that was
			// locked; on timeout it is never returned and nothing needs releasing.
			TimedLock tl = new TimedLock(o);
			if(!Monitor.TryEnter(o, timeout))
				throw new LockTimeoutException();
			return tl;
		}
		#endregion
		
		#region underlying implementation
		private Object _target;

		private TimedLock(Object o) {
			_target = o;
		}

		/// <summary>
		/// Exit releases one enter, so disposing a copy of the same lock twice, or a
		/// default-constructed value with no target, throws instead of unlocking.
		/// </summary>
		public void Dispose() {
			Monitor.Exit(_target);
		}
		#endregion
	}

	/// <summary>
	/// The protected constructor lets the exception be rebuilt when it is serialized across
	/// boundaries.
	/// </summary>
	[Serializable]
	public class LockTimeoutException : ApplicationException {
		public LockTimeoutException():
				base("Timeout waiting for lock") {}

		public LockTimeoutException(string message):
				base(message) {}

		public LockTimeoutException(string message, Exception innerException):
				base(message, innerException) {}

		protected LockTimeoutException(SerializationInfo info, StreamingContext context):
				base(info, context) {}

		public override string ToString(){
			string s = base.ToString ();
			return s;
		}
	}
}
