/*
 * Watches one SQL Server session and turns what it is running into a live query plan and a stream
 * of per-operator runtime statistics. Listen locks a connection from the shared
 * IDataConnectionSupport and runs the polling on a background task. That task first polls
 * sys.dm_exec_requests until the session shows a plan handle, then deserializes the plan XML and
 * raises PlanXmlReceived. It then rewrites the same command to poll sys.dm_exec_query_profiles for
 * that handle and raises LiveProfilerStatisticsReceived until the token is cancelled. Both events
 * are raised on the background thread, and the connection is unlocked only after polling ends.
 */
using System;
using System.Data;
using System.Threading;

using Devart.Shell.Common.Utils;
using Devart.SytaTor.QueryProfiler;
using Devart.SytaTor.SqlServer.Profiler.Models;
using Devart.SytaTor.Common.SqlServer;
using System.Threading.Tasks;
using System.Xml.Serialization;
using System.IO;
using Devart.SytaTor.Data;
using System.Linq;
using Devart.SytaTor.SqlServer.ProSytaTor.MSSQL;

namespace Devart.SytaTor.SqlServer.ProSytaTor.Core
{
	internal class LiveQueryProfiler
	{
		/// <summary>
		/// The session id is kept as given and later formatted into the SQL text of the first
		/// query.
		/// </summary>
		public LiveQueryProfiler(IDataConnectionSupport connectionSupport, int sessionId)
		{
			_executionStoreConnection = connectionSupport;
			_spid = sessionId;
		}

		/// <summary>
		/// Starts a listening of last started query by monitor.
		/// </summary>
		/// <param name="token">The token that allow <see cref="Thread"/> to accept a cancellation message.</param>
		public async void Listen(CancellationToken token)
		{
			// The connection stays locked for the whole polling run, because both queries execute
			// on it; the finally block releases it after success, cancellation or an exception.
			IDbConnectionExtension connection = _executionStoreConnection.LockConnection(null);
			try
			{
				try
				{
					using (IDbCommand planHandleCommand = connection.CreateCommand())
					{
						planHandleCommand.CommandText = string.Format(@"SELECT
  r.plan_handle
 ,p.query_plan
FROM sys.dm_exec_requests r WITH (NOLOCK)
  CROSS APPLY sys.dm_exec_query_plan(r.plan_handle) p
WHERE r.session_id = {0}", _spid);

						// Awaiting the task keeps the command and the locked connection in use
						// until polling returns. An exception from polling ends listening without
						// being rethrown.
						await Task.Factory.StartNew(() =>
						{
							ListenesExecutionPlan(planHandleCommand, token);
						});
					}
				}
				catch
				{
				}
			}
			finally
			{
				if (connection != null)
					_executionStoreConnection.UnlockConnection(connection, true, false);
			}
		}

		/// <summary>
		/// Statistics polling starts only when a plan was found and cancellation had not yet been
		/// requested; the plan handle found here keys the second query.
		/// </summary>
		void ListenesExecutionPlan(IDbCommand command, CancellationToken token)
		{
			ShowPlanXML showPlanXml;
			object id;
			showPlanXml = TryGetPlan(command, token, out id);
			if (showPlanXml != null && !token.IsCancellationRequested)
			{
				PlanXmlReceived?.Invoke(this, showPlanXml);
				GetMonitorInfo(command, token, id);
			}
		}
		/// <summary>
		/// Re-runs the request query every 100 ms until a row carries a usable plan_handle, or
		/// until cancellation, in which case it returns null. The handle is returned as text from
		/// MiscUtils.ToHexWithPrefix, which GetMonitorInfo inserts directly into its WHERE clause.
		/// </summary>
		ShowPlanXML TryGetPlan(IDbCommand command, CancellationToken token, out object planHandler)
		{
			byte[] data = null;
			string plan = null;
			while (data == null && !token.IsCancellationRequested)
			{
				using (IDataReader dataReader = command.ExecuteReader())
				{
					if (dataReader.Read())
					{
						data = dataReader.GetValue(0) as byte[];
						// An all-zero handle is treated like no handle, so the loop keeps waiting
						// for the real one.
						if (data == null || data.All(b => b == 0))
							data = null;
						else
							plan = dataReader.GetString(1);
					}
				}

				if (data == null)
					Thread.Sleep(100);
			}

			planHandler = data != null ? MiscUtils.ToHexWithPrefix(data) : null;
			if (plan != null)
			{
				XmlSerializer serializer = new XmlSerializer(typeof(ShowPlanXML));
				var result = (ShowPlanXML)serializer.Deserialize(new StringReader(plan));
				result.Xml = plan;
				// The raw XML is kept alongside the object, and the plan is marked as a live,
				// actual plan with live statistics.
				result.Live = result.HasLiveStatistics = result.Actual = true;

				return result;
			}

			return null;
		}

		/// <summary>
		/// Overwrites the command text, so it must run after TryGetPlan has finished with the first
		/// query. It polls every 300 ms and stops only on cancellation.
		/// </summary>
		void GetMonitorInfo(IDbCommand command, CancellationToken token, object handler)
		{
			command.CommandText = string.Format(
@"SELECT *
FROM sys.dm_exec_query_profiles WITH (NOLOCK)
WHERE plan_handle = {0}", handler);

			while (!token.IsCancellationRequested)
			{
				LiveQueryProfilerElement element = null;
				using (IDataReader dataReader = command.ExecuteReader())
				{
					element = new LiveQueryProfilerElement(dataReader);
				}

				// A snapshot read while cancellation was requested is dropped without raising the
				// event.
				if (!token.IsCancellationRequested)
				{
					// Snapshots with no statistics rows are not reported.
					if(element != null && element.Statistics.Length > 0)
						LiveProfilerStatisticsReceived?.Invoke(this, element);

					Thread.Sleep(300);
				}
			}
		}
		public event EventHandler<IQueryProfilerElement> LiveProfilerStatisticsReceived;
		public event EventHandler<ShowPlanXML> PlanXmlReceived;

		readonly int _spid;
		readonly IDataConnectionSupport _executionStoreConnection;
	}
}
