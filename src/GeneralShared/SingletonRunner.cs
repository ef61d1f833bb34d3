using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace GeneralShared
{
	/// <summary>
	/// This class makes sure the instance creator delegate is only called once (singleton). If such delegate throws an exception, it will mark
	/// the singleton in an error state but it can also be configured to wait for a certain amount of time before it tries to create the singleton again.
	/// </summary>
	public class SingletonRunner<T> where T : class
	{
		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		public SingletonRunner( Func<T> instanceCreator, TimeSpan retryInterval, bool instantiateNow )
		{
			m_Lock = new object();
			m_InstanceCreator = instanceCreator;
			m_RetryStopwatch = new SimpleStopwatch();
			// A zero interval becomes one millisecond (10,000 ticks), so failed attempts are never
			// retried back to back; other values are used as given.
			m_RetryIntervalTicks = TimeSpan.TicksPerMillisecond;

			if( retryInterval != TimeSpan.Zero )
				m_RetryIntervalTicks = retryInterval.Ticks;

			// An exception from the creator here is stored, not thrown; it surfaces on the next
			// Instance read.
			if( instantiateNow )
				TryCreateInstance();
		}

		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		public static SingletonRunner<T> TryInstantiateNow( Func<T> instanceCreator, TimeSpan retryInterval )
			=> new( instanceCreator, retryInterval, instantiateNow: true );

		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		public static SingletonRunner<T> NoInstantiation( Func<T> instanceCreator, TimeSpan retryInterval )
			=> new( instanceCreator, retryInterval, instantiateNow: false );

		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		private T? TryCreateInstance()
		{
			lock( m_Lock )
			{
				if( !ShouldTryCreate() )
					return m_Instance;

				// The reset happens before the creator runs, so the retry interval counts from the
				// start of the last attempt, not from its failure.
				try
				{
					// Make sure to reset the stopwatch on every try.
					m_RetryStopwatch.Reset();

					// Clear any existing error because we are about to try again.
					m_InstanceError = null;
					return m_Instance = m_InstanceCreator();
				}
				// We must catch everything during singleton creation, so we can report on failures there.
				catch( Exception ex )
				{
					m_InstanceError = ex;
				}
				finally
				{
					// A creator that returns null also counts as a failed attempt but leaves
					// InstanceError null, so Instance returns null and retries after each
					// interval.
					if( m_Instance == null )
						RecordFailedAttempt();
				}

				return null;
			}
		}
		
		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		private void RecordFailedAttempt()
		{
			m_FailedAttempts++;
		}

		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		private bool ShouldTryCreate()
		{
			// We did something before and we are trying to instantiate, so we must wait.
			if( m_FailedAttempts > 0 )
			{
				// Also wait until retry interval has passed.
				if( m_RetryStopwatch.TimeElapsed.Ticks < m_RetryIntervalTicks )
					return false;
			}

			// Only try if we don't have instance yet.
			return m_Instance is null;
		}
		
		/// <summary>
		/// Never triggers creation, unlike Instance.
		/// </summary>
		public T? ExistingInstanceOrNull
		{
			[MethodImpl( MethodImplOptions.AggressiveInlining )]
			get
			{
				lock( m_Lock )
					return m_Instance;
			}

			[MethodImpl( MethodImplOptions.AggressiveInlining )]
			private set
			{
				lock( m_Lock )
					m_Instance = value;
			}
		}

		public Exception? InstanceError
		{
			[MethodImpl( MethodImplOptions.AggressiveInlining )]
			get
			{
				lock( m_Lock )
					return m_InstanceError;
			}

			[MethodImpl( MethodImplOptions.AggressiveInlining )]
			private set
			{
				lock( m_Lock )
					m_InstanceError = value;
			}
		}

		public T? Instance
		{
			[MethodImpl( MethodImplOptions.AggressiveInlining )]
			get
			{
				// Monitor locks are reentrant, so TryCreateInstance can take m_Lock again while it
				// is held here.
				lock( m_Lock )
				{
					// We already tried and took an error, throw again until the retry interval has
					// passed.
					if( m_InstanceError != null && !ShouldTryCreate() )
						throw m_InstanceError;

					// We may not have tried once, try now.
					return TryCreateInstance();
				}
			}
		}

		[DebuggerBrowsable( DebuggerBrowsableState.Never )]
		private T? m_Instance;

		[DebuggerBrowsable( DebuggerBrowsableState.Never )]
		private Exception? m_InstanceError;

		/// <summary>
		/// Only ever incremented, so after the first failure every attempt waits out the interval.
		/// </summary>
		private int m_FailedAttempts;
		private readonly object m_Lock;
		private readonly Func<T> m_InstanceCreator;
		private readonly SimpleStopwatch m_RetryStopwatch;
		private readonly long m_RetryIntervalTicks;
	}
}
