/*
 * Runs a singleton polling worker that moves queued rows of the Nachrichtenausgang table to a
 * server and feeds the server's reply back into local message handling. ServiceWorker loops:
 * LoadDataOut and LoadDataFromDB fill m_RawData with a batch and an optional acknowledgement,
 * BuildDataRecordToSend frames it, the web client posts it, and the reply is parsed for a status
 * letter, a record id to acknowledge and an encoded block that the NachrichtVerarbeiten overloads
 * decode and dispatch. m_RawData, g_iNAID and m_lPcDatatoId carry state between passes, so an
 * unaccepted batch is resent and an acknowledgement rides on the next request. Picture, INI and
 * log files are uploaded through the SendFile overloads.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Text;

using CBcSetup = BusinessLogik.CBcSetup;
using CDbCursorSql = BusinessLogik.CDbCursorSql;
using CNetWorkLogger = BusinessLogik.CNetWorkLogger;
using CFotoVerwaltung = BusinessLogik.CFotoVerwaltung;

using CStringArray = JalreRio.CStringArray;
using COleDateTime = JalreRio.COleDateTime;
using WkASCIIEnc = JalreRio.WkASCIIEnc;
using WkEnv = JalreRio.WkEnvironment;
using WkException = JalreRio.WkException;
using WkFileUtils = JalreRio.WkFileUtils;
using StringUtils = JalreRio.StringUtils;
using WkLogger = JalreRio.WkLogger;
using LNG = JalreRio.LNG;
using SchedulerContainer = JalreRio.SchedulerContainer;
using WkScheduler = JalreRio.WkScheduler<BusinessLogik.WkNachrichtenAusgang>;
using WkSchedulerNachrichtenEingang = JalreRio.WkScheduler<BusinessLogik.WkNachrichtenEingang>;
using WkSchedulerVerbindungsStatus = JalreRio.WkScheduler<BusinessLogik.WkVerbindungsStatus>;
using WkStoppable = JalreRio.IWkStoppable;
using WkUtil = JalreRio.WkUtil;

namespace BusinessLogik
{
	using Interfaces;

	/// <summary>
	/// One instance is shared through Instance; its state is read and written by the loop thread
	/// and by callers of Pause, Resume and StopRequest without any lock.
	/// </summary>
	public class PrabordService : IWkServiceWorker, WkStoppable, JalreRio.IWkDisposable, IDisposable
	{
		/// <summary>
		/// Created on first access to Instance; the private constructor keeps other code from
		/// making further instances.
		/// </summary>
		private static readonly Lazy<PrabordService> lazyInstance = new Lazy<PrabordService>(() => { return new PrabordService(); });
		public static PrabordService Instance { get { return lazyInstance.Value; } }
		/// <summary>
		/// Length in milliseconds of one wait step. DeleaySec and the wait loops count in steps of
		/// this size, so at the default 1000 a count of pingtime steps equals pingtime seconds; the
		/// not-registered wait always sleeps 1000 ms per step.
		/// </summary>
		public int ServiceWorkerDelay { get; set; } = 1000;

		/// <summary>
		/// Set by StopRequest; every wait loop polls it, and the main loop reports disconnect,
		/// disposes and returns when it sees it at the top of a pass.
		/// </summary>
		private bool m_DoExit;
		/// <summary>
		/// Set by Resume to cut waits short; only the send branch of ServiceWorker clears it, so
		/// until then every DeleaySec call returns after its first step.
		/// </summary>
		private bool m_Resume;
		/// <summary>
		/// Count of queued outgoing rows, updated by NachrichtenAusgangListener and set to 0 by
		/// LoadDataFromDB on an empty table; a positive value ends the idle wait early.
		/// </summary>
		private int m_AnzNachrichtenausgang;
		/// <summary>
		/// Number of wait steps after a failed request; grows after each failure up to the ping
		/// time and returns to PING_EXCEPTION_TIME after a fully handled reply or a Resume.
		/// </summary>
		private int pingExceptionTime = 10;
		private bool m_StopDone;
		/// <summary>
		/// True after a request threw; the catch block logs full details only while it is still
		/// false, and the next successful request logs recovery once and clears it.
		/// </summary>
		private bool m_Httperror;
		private bool m_Pause;
		/// <summary>
		/// Taken from the reply by trim_atoi: a collected letter sequence beginning with 'V' gives
		/// the second letter minus '@', so 'VC' yields 3. Zero changes how LoadDataOut writes the
		/// acknowledgement.
		/// </summary>
		private int m_ServerVersion;
		/// <summary>
		/// Seconds between pings and the step count of most waits; ServiceWorker clamps the
		/// configured value to at least 60.
		/// </summary>
		private int m_Pingtime;
		public const int PING_EXCEPTION_TIME = 10;
		/// <summary>
		/// Upper size passed to LoadDataFromDB for a batch and, plus one, the size of the reply
		/// decode buffer.
		/// </summary>
		public readonly int BLOCKSIZE2 = 65536;
		/// <summary>
		/// Millisecond time of the last send or acknowledgement; LoadDataOut forces a ping once
		/// pingtime seconds have passed since it.
		/// </summary>
		private long oldtime = WkUtil.CurrentTimeMillis();
		/// <summary>
		/// When true, LoadDataOut returns 0 with nothing queued so a request still goes out; set by
		/// the ping timer and after an id to acknowledge arrived, cleared when records are sent or
		/// a reply without data block arrives.
		/// </summary>
		private bool sendPing = false;
		/// <summary>
		/// Server record id to acknowledge in the next request; LoadDataOut writes it into the
		/// batch and zeroes it.
		/// </summary>
		private long m_lPcDatatoId;
		/// <summary>
		/// Consecutive decode failures of a reply; the test uses the value before the increment, so
		/// the fifth failure acknowledges the record anyway.
		/// </summary>
		private int m_iRetry;
		/// <summary>
		/// Keeps a second warning dialog from opening while one is shown; the dialog's OK handler
		/// resets it.
		/// </summary>
		private bool m_MsgBoxDisplayed;

		/// <summary>
		/// Outgoing payload of the current batch. It survives passes so a batch that was not
		/// accepted (exception, empty reply, failed decode, status E, F or X) is sent again
		/// unchanged; it is cleared on acceptance or status P.
		/// </summary>
		private StringBuilder m_RawData = new StringBuilder();
		/// <summary>
		/// Highest NA_ID contained in m_RawData, or negative when nothing is due; DeleteDBNA
		/// removes every row up to it once the server accepts.
		/// </summary>
		int g_iNAID = 0;
		/// <summary>
		/// Bytes counted since the last traffic log line; reset once it passes 1,000,000.
		/// </summary>
		int m_DataBytesCounter = 0;

		/// <summary>
		/// Counter object raised for each successfully handled incoming record and passed to the
		/// incoming-message scheduler.
		/// </summary>
		private WkNachrichtenEingang NachrichtenEingangAnzahl = new WkNachrichtenEingang();

		/// <summary>
		/// Guards m_SendIniFilesRunning and m_SendIniFilesThread so that normally only one INI
		/// upload thread runs.
		/// </summary>
		private static object m_SendIniFilesSemaphore = new object();
		private static bool m_SendIniFilesRunning = false;
		private static Thread m_SendIniFilesThread = null;

		/// <summary>
		/// Same guard for the log upload thread.
		/// </summary>
		private static object m_SendLogFilesSemaphore = new object();
		private static bool m_SendLogFilesRunning = false;
		private static Thread m_SendLogFilesThread = null;

		/// <summary>
		/// Shared encoder; BuildDataRecordToSend locks on it around encode6, and the reply decoder
		/// uses the same instance for decode6.
		/// </summary>
		private static WkASCIIEnc BuildDataRecordToSend_Encode = new WkASCIIEnc();

		/// <summary>
		/// When true LoadDataFromDB sends rows without the score threshold; it starts true, is set
		/// by the ping timer, the sendtime timeout and every non-empty read, and is cleared only
		/// when the table is found empty.
		/// </summary>
		private bool sendAllMsg = true;
		/// <summary>
		/// Time of the last non-empty read of the queue table; once more than the configured
		/// sendtime seconds have passed, the score threshold is skipped.
		/// </summary>
		private DateTime lastSendTime;

		private PrabordService()
		{

		}

		/// <summary>
		/// Set by Dispose; nothing in this class resets it.
		/// </summary>
		public bool InstanceIsInvalid { get; private set; } = false;

		/// <summary>
		/// Reset to false each time ServiceWorker starts.
		/// </summary>
		public bool IntentStopped { get; set; }


		/// <summary>
		/// Setting it logs only real changes. The loop sleeps while it is true until Resume,
		/// StopRequest or unpausing, then clears the field directly, without a log entry.
		/// </summary>
		public bool Pause
		{
			get { return m_Pause; }
			set
			{
				if (m_Pause == value) return;
				m_Pause = value;
				WkEnv.Instance.Logger.log(CWKLNG.NOWKT("PrabordService ") + (m_Pause ? CWKLNG.NOWKT("PAUSE") : CWKLNG.NOWKT("RUN")));
			}
		}

		/// <summary>
		/// When true, ServiceWorker returns after the first pass that reaches the end of the send
		/// branch instead of looping on.
		/// </summary>
		public bool ServiceWorkerIsBackgroundTask { get; set; }

		public string Name { get { return this.GetType().Name; } }

		public int ServerVersion { get { return m_ServerVersion; } }

		/// <summary>
		/// Becomes true only when the loop leaves through the stop path, not when it leaves in
		/// background mode.
		/// </summary>
		public bool StopDone() => m_StopDone;

		public void StopRequest() => m_DoExit = true;

		public void Resume() => m_Resume = true;

		/// <summary>
		/// Called by ServiceWorker itself on the stop path; it removes the listeners registered for
		/// this instance, while the singleton stays reachable through Instance.
		/// </summary>
		public void Dispose()
		{
			InstanceIsInvalid = true;
			SchedulerContainer.Instance.RemoveAllListeners(this as JalreRio.IWkDisposable);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Seconds; read by every later wait and ping check. Unlike the value read at startup it is
		/// not clamped to 60.
		/// </summary>
		public void SetNewPingTime(int pingTime)
		{
			m_Pingtime = pingTime;
		}

		public int GetPingTime()
		{
			return m_Pingtime;
		}

		/// <summary>
		/// Current backoff step count used after a failed request.
		/// </summary>
		public int GetPingExceptionTime()
		{
			return pingExceptionTime;
		}

		/// <summary>
		/// Splits a decoded text block into records and dispatches each by its numeric record
		/// class. A record ends at cDelimRec or a line feed, whichever comes first. The class is
		/// the text before the first cDelim; records without one, or with class 0, are ignored.
		/// Example with tab and CR: '101\tabc\r\n102\tx' yields '101\tabc', then an empty record
		/// from the line feed, then the unterminated '102\tx'.
		/// </summary>
		private void NachrichtVerarbeiten(string strDatenBlock, char cDelim, char cDelimRec)
		{
			int pos;
			string record;
			int iNachrichtenklasse = 0;
			while (true)
			{
				pos = strDatenBlock.IndexOf(cDelimRec);
				int lfpos = strDatenBlock.IndexOf('\n');
				// Prefer the line feed when it comes before the record delimiter or the delimiter
				// is missing.
				if (pos < 0 || (lfpos < pos && lfpos >= 0))
				{
					pos = lfpos;
				}
				if (pos >= 0)
				{
					record = strDatenBlock.Substring(0, pos);
					strDatenBlock = strDatenBlock.Substring(pos + 1);
					// Leading CR strings of the remainder are dropped before the next record.
					while (strDatenBlock.StartsWith(CWKLNG.CR))
					{
						strDatenBlock = strDatenBlock.Substring(1);
					}
				}
				else
				{
					// An unterminated remainder of zero or one character is dropped and ends the
					// loop.
					if (strDatenBlock.Length <= 1)
						break;
					record = strDatenBlock;
					strDatenBlock = "";
				}

				iNachrichtenklasse = 0;
				pos = record.IndexOf(cDelim);
				if (pos >= 0)
				{
					string strNachrichtenklasse = record.Substring(0, pos);
					record = record.Substring(pos + 1);
					iNachrichtenklasse = WkUtil.ToInt(strNachrichtenklasse);
				}

				if (iNachrichtenklasse != 0)
				{
					// Update control is answered with a 710 record in every outcome, while the
					// update is only started or cancelled when AppModus.IstFremdfahrer() is false.
					if (iNachrichtenklasse == (int)Satzart.UPDATECONTROL)
					{
						if (AppModus.IstFremdfahrer())
						{
							PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart710(record, CWKLNG.NOWKT("UPDATE DENY FOREIGN"));
							WkEnv.Instance.Logger.log(CWKLNG.NOWKT("Update Deny Foreign: ") + record);
						}
						else
						{
							// Drop one more leading field before handing the rest to Parse700.
							pos = record.IndexOf(cDelim);
							if (pos >= 0)
							{
								record = StringUtils.Substring(record, pos + 1);
							}

							string ServerVersion;
							string port;
							int crc;
							string server;
							if (!PrabordUpdate.Parse700(record, out server, out port, out crc, out ServerVersion))
							{
								PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart710(record, CWKLNG.NOWKT("UPDATE FAIL"));
								WkEnv.Instance.Logger.log(CWKLNG.NOWKT("Update Fail: ") + record);
							}
							else if (server == CWKLNG.NOWKT("CANCEL"))
							{
								// A parsed server value of CANCEL stops a running update instead
								// of starting one.
								WkEnv.Instance.Logger.log(CWKLNG.NOWKT("Cancel Update: ") + record);
								PrabordUpdate.StopUpdate();
								WkUtil.Sleep(2000);    //nur damit noch die ID der bisherigen Nachricht zurueckkommt bevor der Download ausgefuehrt wird
								PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart710(record, CWKLNG.NOWKT("CANCEL UPDATE"));
							}
							else
							{
								// The acknowledgement is written before StartUpdate is called with
								// the same shortened record.
								PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart710(record, CWKLNG.NOWKT("UPDATE ACK"));
								WkEnv.Instance.Logger.log(CWKLNG.NOWKT("Start Update: ") + record);
								PrabordUpdate.StartUpdate(record, 1);
							}
						}
					}
					else if (iNachrichtenklasse == (int)Satzart.UPDATECANCEL)
					{
						// Cancel requests are ignored when AppModus.IstFremdfahrer() is true.
						if (!AppModus.IstFremdfahrer())
						{
							PrabordUpdate.StopUpdate();
							WkEnv.Instance.Logger.log(CWKLNG.NOWKT("Cancel Update: " + record));
						}
					}
					else if (iNachrichtenklasse == (int)Satzart.CLCOMMANDS)
					{
						// Command records: drop the first field after the class, then, if a tab
						// follows at a position above zero, everything up to it, and trim. The
						// text '1\t0\tDOWNLOADLOG ' becomes 'DOWNLOADLOG'. Without a cDelim the
						// record is compared untrimmed.
						pos = record.IndexOf(cDelim);
						if (pos >= 0)
						{
							record = StringUtils.Substring(record, pos + 1);
							if (record != null)
							{
								if ((pos = record.IndexOf('\t')) > 0)
								{
									record = StringUtils.Substring(record, pos + 1);
								}
							}
							if (record != null)
							{
								record = record.Trim();
							}
						}
						if (record == CWKLNG.NOWKT("DOWNLOADINI"))
						{
							// Each upload command starts a background thread and returns at once;
							// a second command while one is flagged running is ignored.
							SendIniFiles();
						}
						else if (record == CWKLNG.NOWKT("DOWNLOADLOG"))
						{
							SendLogFiles();
						}
						else if (record == CWKLNG.NOWKT("DELETELOG"))
						{
							// Deletion runs synchronously on the worker thread.
							DeleteLogFiles();
						}
						else
						{
							WkEnv.Instance.Logger.warn(LNG.DE(CWKLNG.NOWKT("Unbekannter Befehl: {0}"), record ?? ""));
						}
					}
					else if (record.Length > 0)
					{
						// Any other class with a non-empty body goes to the database message
						// handler; a failure is logged and the loop carries on with the next
						// record, and the incoming counter is only raised on success.
						try
						{
							PrabordDB.Instance.m_Nachrichtenverarbeitung.NachrichtVerarbeiten(iNachrichtenklasse, record, cDelim);
							NachrichtenEingangAnzahl.Increment();
							WkSchedulerNachrichtenEingang.Instance.ScheduleData(NachrichtenEingangAnzahl);
						}
						catch (Exception e)
						{
							WkEnv.Instance.Logger.error(LNG.DE(CWKLNG.NOWKT("Function 'NachrichtVerarbeiten': {0}"), e.ToString()));
						}
					}
				}
			}
		}

		/// <summary>
		/// Decodes the encoded block of a reply and hands its text to the string overload. len is
		/// the index where the block starts; the final character of downloadData is excluded and
		/// every character is cut to its low byte before decode6. Returns -2 when len is below 4,
		/// -99 when decoding yields no bytes, otherwise UploadMessages.OK.
		/// </summary>
		private int NachrichtVerarbeiten(StringBuilder downloadData, int len)
		{
			if (len < 4)
			{
				return -2;
			}
			//Decoding
			byte[] chars = new byte[BLOCKSIZE2 + 1];
			byte[] coded = new byte[downloadData.Length - 1];
			bool fehler = true;
			int status = (int)UploadMessages.ERROR;
			int i = len;
			for (; i < downloadData.Length - 1; i++)
			{
				coded[i - len] = (byte)downloadData[i];
			}
			// decode6 writes into chars, sized BLOCKSIZE2 + 1, and returns the decoded byte count.
			int chars2 = BuildDataRecordToSend_Encode.decode6(coded, downloadData.Length - len - 1, chars);
			if (chars2 <= 0)
			{
				fehler = false;
				// Only the first 200 characters of the raw reply go to the log.
				WkEnv.Instance.Logger.error(LNG.DE(CWKLNG.NOWKT("Decoder:"))
					+ CWKLNG.NOWKT("  DowanLoadLen=") + downloadData.Length + CWKLNG.NOWKT("  Rawlen=") + len + CWKLNG.NOWKT("  Decodedlen=") + chars2
					+ CWKLNG.NOWKT("\n\t") + StringUtils.Substring(downloadData.ToString(), 0, 200));
				return -99;
			}

			if (fehler)
			{
				status = (int)UploadMessages.OK;
			}
			else if (status == (int)UploadMessages.ERROR)
			{
				WkEnv.Instance.Logger.error(LNG.DE(CWKLNG.NOWKT("Receive: Unbekannter Fehler")));
			}

			if (fehler)
			{
				StringBuilder strDatenBlock = new StringBuilder(chars.Length);

				// Decoded bytes from offset 44 on are read as little-endian UTF-16 pairs; a
				// trailing odd byte is left out by the loop bound. The pair 0xE4, 0x00 gives 'ä'
				// and 0x41, 0x01 gives 'Ł'.
				for (i = 22; 2 * i + 1 < chars2; i++)
				{
					byte low = chars[2 * i];
					int hi = 0;
					try
					{
						hi = chars[2 * i + 1];
					}
					catch
					{
						hi = 0;
					}

					int hi4 = (hi << 8);
					char ch = (char)(low + hi4);
					strDatenBlock.Append(ch);
				}

				// Fields in the decoded text are split by tab and records by CR.
				NachrichtVerarbeiten(strDatenBlock.ToString(), (char)'\t', (char)'\r');
				status = (int)UploadMessages.OK;
			}
			else
			{
				WkEnv.Instance.Logger.error(LNG.DE(CWKLNG.NOWKT("pconnect.NachrichtVerarbeiten receive NOT successfully")));
			}

			return status;
		}

		/// <summary>
		/// Index of the first NUL character, or -1 for null, empty or NUL-free input; ServiceWorker
		/// adds 1 to find where the reply's data section begins.
		/// </summary>
		private int strlen(StringBuilder downloadData)
		{
			if (downloadData == null || downloadData.Length < 1)
				return -1;
			for (int i = 0; i < downloadData.Length; i++)
			{
				if (downloadData[i] == (char)0)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Reads from beginidx up to a NUL or the end: digits are joined into the number,
		/// characters above '9' are collected separately, anything below '0' is skipped, and endidx
		/// stops on the NUL or at Length. Example: 'VB 12x3' returns 123 and sets m_ServerVersion
		/// to 2, because the collected 'VBx' begins with 'V'.
		/// </summary>
		private long trim_atoi(StringBuilder downloadData, int beginidx, ref int endidx)
		{
			string result = "";
			string general = "";
			endidx = beginidx;
			while (endidx < downloadData.Length)
			{
				char ch = downloadData[endidx];
				if (ch == 0) break;
				if (ch >= '0' && ch <= '9')
				{
					result += ch;
				}
				else if (ch > '9')
				{
					general += ch;
				}
				endidx++;
			}
			if (general.Length > 1)
			{
				if (general[0] == 'V')
				{
					m_ServerVersion = (int)general[1] - (int)'@';
				}
			}
			long l = WkUtil.ToLong(result);
			return l;
		}

		/// <summary>
		/// Fills data for the next request and returns the NA_ID to send with it: the
		/// LoadDataFromDB result, 0 for a ping or acknowledgement-only request, or -1 when nothing
		/// is due. A pending acknowledgement is written first as 'A' plus the id and backspace
		/// separators.
		/// </summary>
		private int LoadDataOut(StringBuilder data, int maxsize, ref int offset, int pingtime)
		{
			long newtime = WkUtil.CurrentTimeMillis();
			if (m_lPcDatatoId > 0)	// Datensatz auf dem Server bestätigen
			{
				// Version 0 servers get 'A<id>' plus one separator and the request carries only
				// that; later versions get one more separator and queued rows may follow.
				if (m_ServerVersion == 0)
					data.Append(string.Format(CWKLNG.NOWKT("A{0}"), m_lPcDatatoId));
				else
					data.Append(string.Format(CWKLNG.NOWKT("A{0}\x08"), m_lPcDatatoId));
				offset = data.Length;
				data.Append(CWKLNG.NOWKT("\x08"));
				offset += 2;
				oldtime = newtime;
				m_lPcDatatoId = 0;
				if (m_ServerVersion == 0)
					return 0;
			}
			else
			{
				offset = 0;
			}

			// Once pingtime seconds have passed since the last send, force a request and lift the
			// score threshold; with pingtime 120, an elapsed 125,000 ms qualifies.
			if (newtime - oldtime > (pingtime * 1000))
			{
				sendPing = true;
				sendAllMsg = true;
			}

			int record = -1;

			// Any exception while reading the queue is treated like an empty queue.
			try
			{
				record = LoadDataFromDB(data, maxsize, ref offset);
			}
			catch
			{
			}

			// A ping with nothing queued still sends whatever data holds, with NA_ID 0.
			if (record >= 0)
			{
				oldtime = newtime;
				sendPing = false;
				return record;
			}
			else if (sendPing)
			{
				oldtime = newtime;
				offset = 0;
				return 0;
			}
			return -1;
		}

		/// <summary>
		/// Main loop of the worker, run until StopRequest. Each pass either waits (paused, no BCID,
		/// device not registered, nothing due) or makes one request: upload a pending picture file,
		/// post the batch, then act on the reply. Exceptions from a request are caught and lead to
		/// a growing wait before the next attempt.
		/// </summary>
		public void ServiceWorker()
		{
			m_DoExit = false;
			m_StopDone = false;
			IntentStopped = false;

			ThreadData.Instance.g_bDeviceActivatedAtServer = true;
			WkSessionData session = WkSessionData.Instance;

			JalreRio.IWkWebClient webclient_instance = MobileMain.GetOsAdapter().GetWkWebClient();
			// The keystore type comes from the Auth section, default PKCS12; a non-empty value
			// selects the client-certificate HTTPS call.
			if (webclient_instance != null)
				webclient_instance.PKCStype = WkSessionData.Instance.INI_Kommunikation.GetString(CWKLNG.NOWKT("Auth"), CWKLNG.NOWKT("KeyStore"), CWKLNG.NOWKT("PKCS12"));

			StringBuilder downloadData = new StringBuilder();
			Random r = new Random();
			WkEnv.Instance.Logger.log(CWKLNG.NOWKT("PrabordService gestartet"));
			int offset = 0;

			// Ping time in seconds, default 120, raised to 60 if lower.
			m_Pingtime = WkSessionData.Instance.INI_Kommunikation.GetInt(CWKLNG.NOWKT("Server"), CWKLNG.NOWKT("pingtime"), 120);

			if (m_Pingtime < 60)
			{
				m_Pingtime = 60;
			}

			pingExceptionTime = PING_EXCEPTION_TIME;
			// Initial wait of PING_EXCEPTION_TIME steps before the first request; Resume or
			// StopRequest end it early.
			DeleaySec(PING_EXCEPTION_TIME);
			LogServerIPAddress(session);

			// Contains keeps repeated ServiceWorker calls on the singleton from adding the
			// listener twice.
			if (!WkScheduler.Instance.Contains(NachrichtenAusgangListener))
			{
				WkScheduler.Instance.AddListener(NachrichtenAusgangListener);
			}

			while (true)
			{
				WkEnv.Instance.Logger.debug(CWKLNG.NOWKT("ServiceWorker: LOOP START Delay=") + ServiceWorkerDelay);

				// While paused, poll every step until resumed, stopped or unpaused.
				if (m_Pause)
				{
					do
					{
						WkUtil.Sleep(ServiceWorkerDelay);
					} while (!m_Resume && !m_DoExit && m_Pause);

					m_Pause = false;
				}

				if (m_DoExit)
				{
					// Report disconnect, mark the stop as done and unregister before leaving.
					WkSchedulerVerbindungsStatus.Instance.ScheduleData(new WkVerbindungsStatus(WkVerbindungsStatus.EInstanzState.Disconnect));
					WkEnv.Instance.Logger.log(CWKLNG.NOWKT("Verlasse PrabordService-Loop"));
					m_StopDone = true;
					Dispose();
					return;
				}
				//BcID muss initialisiert sein
				else if (string.IsNullOrEmpty(CBcSetup.Instance.m_strBCID))
				{
					// No BCID yet: wait up to pingtime steps for one to appear, then run the next
					// pass.
					WkEnv.Instance.Logger.log(CWKLNG.NOWKT("ServiceWorker BC-ID: <null>"));
					for (int i = 0; i < GetPingTime(); i++)
					{
						WkUtil.Sleep(ServiceWorkerDelay);
						if (m_Resume || m_DoExit)
						{
							break;
						}
						if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strBCID))
						{
							WkEnv.Instance.Logger.log(CWKLNG.NOWKT("ServiceWorker BC-ID: ") + CBcSetup.Instance.m_strBCID);
							break;
						}
					}
				}
				else if (ThreadData.Instance.g_bBCID_NichtRegistriert == true)
				{
					// The server reported the BCID as not registered: wait pingtime steps of one
					// second; only Resume clears the flag so the next pass sends again.
					for (int i = 0; i < (GetPingTime()); i++)
					{
						WkUtil.Sleep((1000));
						if (m_Resume)
						{
							ThreadData.Instance.g_bBCID_NichtRegistriert = false;
							break;
						}
						if (m_DoExit)
						{
							break;
						}
					}
				}
				else
				{
					// Starting a send consumes any pending Resume.
					m_Resume = false;
					WkSchedulerVerbindungsStatus.Instance.ScheduleData(new WkVerbindungsStatus(WkVerbindungsStatus.EInstanzState.NetworkConnecting));

					// Load a new batch only when the previous one was cleared; otherwise resend
					// m_RawData with the same g_iNAID.
					if (m_RawData.Length == 0)
					{
						g_iNAID = LoadDataOut(m_RawData, BLOCKSIZE2, ref offset, m_Pingtime);
					}
					// Nothing due: wait up to pingtime steps, ending early on Resume, StopRequest
					// or queued outgoing rows.
					if (g_iNAID < 0)
					{
						m_RawData.Clear();
						for (int i = 0; i < GetPingTime(); i++)
						{
							WkUtil.Sleep(ServiceWorkerDelay);
							if (m_Resume || m_DoExit || (m_AnzNachrichtenausgang > 0))
							{
								break;
							}
						}
						// Unless paused with rows queued, go back to the loop top, where the batch
						// is loaded again.
						if (!m_Pause || (m_AnzNachrichtenausgang == 0))
						{
							continue;
						}
						if (m_RawData.Length == 0)
						{
							g_iNAID = LoadDataOut(m_RawData, BLOCKSIZE2, ref offset, m_Pingtime);
						}
						if (g_iNAID < 0)
						{
							continue;
						}
					}
					WkEnv.Instance.Logger.debug(string.Format(CWKLNG.NOWKT("Lade Daten vom NA iNAID={0}"), g_iNAID));

					// Framed request body of the current batch and g_iNAID; see
					// BuildDataRecordToSend.
					byte[] binaryData = BuildDataRecordToSend(m_RawData, g_iNAID);

					downloadData.Clear();
					// Request URL is servername, a colon, serverport, the connect page and the
					// current tick count, so successive URLs differ; the HostHeader value is
					// passed separately.
					string receive = session.INI_Kommunikation.GetString(CWKLNG.NOWKT("Server"), CWKLNG.NOWKT("servername"), CWKLNG.NOWKT("http://203.0.113.10"))
						+ CWKLNG.COLON + session.INI_Kommunikation.GetInt(CWKLNG.NOWKT("Server"), CWKLNG.NOWKT("serverport"), 80)
                        + CWKLNG.NOWKT("/webconn/PrabordConnect.aspx?dummy=")
						+ Environment.TickCount;
					string hostname = session.INI_Kommunikation.GetString(CWKLNG.NOWKT("Server"), CWKLNG.NOWKT("HostHeader"), "");

					try
					{
						// Reset the receive position published through ThreadData; it is set again
						// once the reply's encoded block is located.
						ThreadData.Instance.g_iReceiveIndex = 0;
						WkSchedulerVerbindungsStatus.Instance.ScheduleData(new WkVerbindungsStatus(WkVerbindungsStatus.EInstanzState.Uploading));

						if (binaryData.Length > 4)
						{
							// Picture and signature records (classes 131, 122, 500) carry a file
							// that is uploaded before the record. After the first NUL the batch
							// holds the upload name and then the local file name, each ended by
							// NUL, as appended by LoadDataFromDB.
							if (StringUtils.BeginEqual(m_RawData, CWKLNG.NOWKT("131\t")) >= 4 ||
								StringUtils.BeginEqual(m_RawData, CWKLNG.NOWKT("122\t")) >= 4 ||
								StringUtils.BeginEqual(m_RawData, CWKLNG.NOWKT("500\t")) >= 4)
							{
								string Statusinfo = "";
								string sSignaturfileName = null;
								int statusoffset = 0;
								for (; statusoffset < m_RawData.Length; statusoffset++)
								{
									if (m_RawData[statusoffset] == 0)
									{
										break;
									}
								}
								// Skip past the first NUL to the two trailing fields.
								offset = statusoffset + 1;
								for (int z = offset; z < m_RawData.Length; z++)
								{
									// Characters go to Statusinfo until the second NUL, then to
									// sSignaturfileName until the third.
									if (sSignaturfileName == null)
									{
										if (m_RawData[z] != 0)
										{
											Statusinfo += ((char)m_RawData[z]).ToString();
										}
										else
										{
											sSignaturfileName = "";
										}
									}
									else
									{
										if (m_RawData[z] == 0)
										{
											break;
										}
										sSignaturfileName += ((char)m_RawData[z]).ToString();
									}
								}
								string cPath;
								// Photos (131, 500) come from the photo temp directory; signatures
								// (122) from the directory part of CaptureSignatureOutputPath, cut
								// after the last slash or backslash, so 'C:\sig\out.png' gives
								// 'C:\sig\'. A path with neither separator becomes empty.
								if (StringUtils.BeginEqual(m_RawData, CWKLNG.NOWKT("131\t")) >= 4 ||
									StringUtils.BeginEqual(m_RawData, CWKLNG.NOWKT("500\t")) >= 4)
								{
									cPath = CFotoVerwaltung.GetFotoTempDir();
								}
								else
								{
									cPath = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Bilder"), CWKLNG.NOWKT("CaptureSignatureOutputPath"), "");
									int dw = cPath.LastIndexOf('/');
									if (dw < cPath.LastIndexOf(CWKLNG.NOWKT("\\")))
									{
										dw = cPath.LastIndexOf(CWKLNG.NOWKT("\\"));
									}
									cPath = cPath.Substring(0, dw + 1);
								}

								// An empty local name, as written for 500 records marked WVG,
								// means no upload.
								if (!string.IsNullOrEmpty(sSignaturfileName))
								{
									int iSendret = SendPictureFile(sSignaturfileName, cPath, downloadData, hostname);
									// SendFile's local file checks return -101 to -103 (missing or
									// empty, too large, unreadable): the file is deleted and the
									// record is sent anyway. Other negative results above -100 are
									// reported, and the whole pass is retried with the same batch
									// after a pingtime wait.
									if (iSendret < 0)
									{
										if (iSendret > -100)
										{
											WkEnv.Instance.Logger.debug(LNG.DE(CWKLNG.WKT_(75884), sSignaturfileName));

											WkSchedulerVerbindungsStatus.Instance.ScheduleData(new WkVerbindungsStatus(WkVerbindungsStatus.EInstanzState.ServerError, LNG.DE(CWKLNG.WKT_(75884), sSignaturfileName)));

											DeleaySec(GetPingTime());
											continue;
										}
										else    //Bilddatei fehlt nach Timeout 
										{
											WkEnv.Instance.Logger.debug(CWKLNG.NOWKT("sendData: ") + LNG.DE(CWKLNG.WKT_(79200)) + CWKLNG.BL + LNG.DE(CWKLNG.WKT_(79201), sSignaturfileName));
											string fileName;
											if (cPath.EndsWith("/") || cPath.EndsWith("\\"))
											{
												fileName = cPath + sSignaturfileName;
											}
											else
											{
												fileName = cPath + WkEnv.Instance.FileSep + sSignaturfileName;
											}
											WkFileUtils.DeleteFile(fileName);
										}
									}
									else
									{
										WkEnv.Instance.Logger.debug(CWKLNG.NOWKT("sendData: ") + LNG.DE(CWKLNG.WKT_(79202)));
										//Erfolgreich uebertragen, File loeschen
										string fileName;
										if (cPath.EndsWith("/") || cPath.EndsWith("\\"))
										{
											fileName = cPath + sSignaturfileName;
										}
										else
										{
											fileName = cPath + WkEnv.Instance.FileSep + sSignaturfileName;
										}
										WkFileUtils.DeleteFile(fileName);
									}
								}
							}
						}

						WkEnv.Instance.Logger.debug(CWKLNG.NOWKT("SendGetHttp ") + receive);

						int status;
						// Only http: and https: URLs are used; anything else throws into the catch
						// below and is handled like a failed connection.
						if (receive.StartsWith(CWKLNG.NOWKT("https:")))
						{
							string keystore_path = null;
							string cacertstore_path = null;
							string pkcs_pwd = null;
							// Record the first connection time once, when COleDateTime.IsValid
							// rejects the stored value against WkUtil.DATETIME_2002.
							if (!COleDateTime.IsValid(ThreadData.Instance.g_odtZeitErsteVerbindung, WkUtil.DATETIME_2002))
							{
								ThreadData.Instance.g_odtZeitErsteVerbindung = COleDateTime.Current();
							}
							// Sent bytes are the framed body length; received bytes are counted as
							// two per reply character.
							ThreadData.Instance.m_lSendBytes += (binaryData.Length);
							m_DataBytesCounter += binaryData.Length;

							// g_bSendReceiveInProcess is true only while the blocking call runs.
							ThreadData.Instance.g_bSendReceiveInProcess = true;
							WkSchedulerVerbindungsStatus.Instance.ScheduleData(new WkVerbindungsStatus(WkVerbindungsStatus.EInstanzState.Uploading));

							// A configured keystore type selects the client-certificate variant,
							// which gets no host header; otherwise the HostHeader value is passed.
							if (!string.IsNullOrEmpty(webclient_instance.PKCStype))
								status = webclient_instance.SendGetHttpsClientCert(receive, keystore_path, cacertstore_path, pkcs_pwd, binaryData, downloadData);
							else
								status = webclient_instance.SendGetHttps(receive, binaryData, downloadData, hostname);

							ThreadData.Instance.g_bSendReceiveInProcess = false;
							ThreadData.Instance.m_lReceiveBytes += downloadData.Length*2;
							WkSchedulerVerbindungsStatus.Instance.ScheduleData(new WkVerbindungsStatus(WkVerbindungsStatus.EInstanzState.Uploading));

							m_DataBytesCounter += downloadData.Length*2;
						}
						else if (receive.StartsWith(CWKLNG.NOWKT("http:")))
						{
							if (!COleDateTime.IsValid(ThreadData.Instance.g_odtZeitErsteVerbindung, WkUtil.DATETIME_2002))
							{
								ThreadData.Instance.g_odtZeitErsteVerbindung = COleDateTime.Current();
							}
							ThreadData.Instance.m_lSendBytes += (binaryData.Length);
							m_DataBytesCounter += binaryData.Length;

							ThreadData.Instance.g_bSendReceiveInProcess = true;
							WkSchedulerVerbindungsStatus.Instance.ScheduleData(new WkVerbindungsStatus(WkVerbindungsStatus.EInstanzState.Uploading));

							WkEnv.Instance.Logger.debug(CWKLNG.NOWKT("handler.SendGetHttp"));
							status = webclient_instance.SendGetHttp(receive, binaryData, downloadData);
							WkEnv.Instance.Logger.debug(CWKLNG.NOWKT("handler.SendGetHttp DONE"));

							ThreadData.Instance.g_bSendReceiveInProcess = false;
							WkSchedulerVerbindungsStatus.Instance.ScheduleData(new WkVerbindungsStatus(WkVerbindungsStatus.EInstanzState.Uploading));
							ThreadData.Instance.m_lReceiveBytes += downloadData.Length*2;
							m_DataBytesCounter += downloadData.Length*2;
						}
						else
						{
							throw new WkException(LNG.DE(CWKLNG.WKT_(73320), receive) + CWKLNG.BL + LNG.DE(CWKLNG.WKT_(79203)));
						}

						WkEnv.Instance.Logger.debug(CWKLNG.NOWKT("SendGetHttp DONE"));

						// Cleared on every completed request and set again below only when the
						// reply carries a data block.
						ThreadData.Instance.g_bDatenVorhanden_LetzteServerantwort = false;

						// A non-negative status records the reply time and returns the status
						// display to its initial state.
						if (status >= 0)
						{
							ThreadData.Instance.g_odtLetzteServerantwort = COleDateTime.Current();
							WkSchedulerVerbindungsStatus.Instance.ScheduleData(new WkVerbindungsStatus(WkVerbindungsStatus.EInstanzState.InitState));
						}

						// First success after a failed request: log recovery, server addresses and
						// network state once.
						if (m_Httperror)
						{
							WkEnv.Instance.Logger.log(CWKLNG.NOWKT("PrabordService SendData: SUCCESS NA=") + m_AnzNachrichtenausgang);
							LogServerIPAddress(session);
							CNetWorkLogger.Instance.LogNetworkState(MobileMain.GetOsAdapter().GetTelephony(), true);
							m_Httperror = false;
						}

						// An empty reply leaves m_RawData untouched, so the same batch is retried
						// after a pingtime wait.
						if (downloadData.Length == 0)
						{
							WkEnv.Instance.Logger.debug(CWKLNG.NOWKT("LOOP nach leerer Rückmeldung (oder Timeout: iSendGetHttpResponse < 0) 10s warten und dann nochmal versuchen"));
							DeleaySec(GetPingTime());
							continue;
						}

						#region weiterverarbeitung

						// Reply layout: a header up to the first NUL, whose index 1 holds the
						// status letter and whose digits give an NA_ID and letters can set
						// m_ServerVersion; then optionally a record id, a NUL and the encoded
						// block.
						int endidx = 0;
						int iNAID1 = 0;
						int decode_status = (int)UploadMessages.ERROR;
						if (downloadData[0] != 0)
						{
							iNAID1 = (int)trim_atoi(downloadData, 1, ref endidx);
						}

						// With no NUL at all endidx becomes 0.
						endidx = strlen(downloadData) + 1;

						// A data block exists only when a non-NUL character follows the header's
						// NUL and at least one more character follows that.
						if (endidx < (downloadData.Length - 1))
						{
							if (downloadData[endidx] != 0)
							{
								ThreadData.Instance.g_bDatenVorhanden_LetzteServerantwort = true;
								ThreadData.Instance.g_odtLetzteServerantwortmitDaten = COleDateTime.Current();
								int nach_pos = 0;
								// The number before the next NUL is the server record to
								// acknowledge; nach_pos stops on that NUL, so the encoded block
								// starts one after it.
								long lPcDatatoId = trim_atoi(downloadData, endidx, ref nach_pos);
								WkEnv.Instance.Logger.debug(LNG.DE(
									CWKLNG.NOWKT("sendData: Empfangen pc_datato_id={0} sendping={1} uploadBytes={2} downloadByte={3} zeit={4}"),
									m_lPcDatatoId,
									sendPing.ToString(),
									ThreadData.Instance.m_lSendBytes,
									ThreadData.Instance.m_lReceiveBytes,
									ThreadData.Instance.g_odtZeitErsteVerbindung.ToString()));
								int offset_sb = nach_pos + 1;
								ThreadData.Instance.g_iReceiveIndex = offset_sb;
								decode_status = NachrichtVerarbeiten(downloadData, offset_sb);
								// Decoding failed: an HTML page gets its own error text and a
								// retry after pingtime; otherwise the record is retried after
								// PING_EXCEPTION_TIME steps, and the fifth failure in a row skips
								// it by acknowledging its id.
								if (decode_status < 0)
								{
									string warnmsgbox = null;
									string down_str = downloadData.ToString().ToLower();
									if (down_str.Contains(CWKLNG.NOWKT("<html")))
									{
										if (down_str.ToLowerInvariant().Contains(CWKLNG.NOWKT("runtime error")))
											warnmsgbox = CWKLNG.WKT_(99375) + CWKLNG.BL + CWKLNG.WKT_(99376) + CWKLNG.NOWKT(" (Server Runtime Error)");
										else
											warnmsgbox = CWKLNG.WKT_(99375) + CWKLNG.BL + CWKLNG.WKT_(99377);
										WkSchedulerVerbindungsStatus.Instance.ScheduleData(new WkVerbindungsStatus(WkVerbindungsStatus.EInstanzState.ResponseError, warnmsgbox));
										DeleaySec(GetPingTime());
										continue;
									}
									else if (m_iRetry++ > 3)
									{
										WkEnv.Instance.Logger.log(CWKLNG.NOWKT("Receive Retry Failed - ignore Recored PcDatatoId=") + lPcDatatoId);
										m_lPcDatatoId = lPcDatatoId;
										m_iRetry = 0;
										// Decoder error -99 shows a toast every time and a warning
										// dialog only while none is open; the full reply is logged
										// together with the dialog.
										if (decode_status == -99)
										{
											string msgboxText = LNG.DE(CWKLNG.WKT_(99378) + CWKLNG.BL + CWKLNG.WKT_(99383));
											MobileMain.GetGrafikAdapter().ShowToast(msgboxText);
											if (m_MsgBoxDisplayed == false)
											{
												WkEnv.Instance.Logger.error(down_str);
												m_MsgBoxDisplayed = true;
												// The dialog is created on the UI thread; its OK
												// handler clears m_MsgBoxDisplayed.
												MobileMain.GetGrafikAdapter().RunOnUiThread(() =>
												MobileMain.GetGrafikAdapter().ShowWarning(msgboxText, new EventHandler(delegate(object s, EventArgs args) {
													WkEnv.Instance.Logger.log(CWKLNG.NOWKT("Error -99 MessageBox: OK clicked by User"));
													m_MsgBoxDisplayed = false;
												})));
											}
										}
										warnmsgbox = LNG.DE(CWKLNG.WKT_(75579));
										if (down_str.Length == 0)
										{
											warnmsgbox = warnmsgbox + CWKLNG.BL + CWKLNG.WKT_(99380);
										}

										WkSchedulerVerbindungsStatus.Instance.ScheduleData(new WkVerbindungsStatus(WkVerbindungsStatus.EInstanzState.ResponseError, warnmsgbox));
									}
									else
									{
										WkEnv.Instance.Logger.log(CWKLNG.NOWKT("Receive Retry ") + m_iRetry + CWKLNG.NOWKT(" PcDatatoId=") + lPcDatatoId);
										if(warnmsgbox != null)
											WkSchedulerVerbindungsStatus.Instance.ScheduleData(new WkVerbindungsStatus(WkVerbindungsStatus.EInstanzState.ResponseError, warnmsgbox));
										DeleaySec(PING_EXCEPTION_TIME);
										continue;
									}
								}
								// Acknowledge the id in the next request and force that request
								// even if no rows are queued.
								m_lPcDatatoId = lPcDatatoId;
								m_iRetry = 0;
								sendPing = true;
							}
							WkEnv.Instance.Logger.debug(LNG.DE(CWKLNG.NOWKT("sendData1: SUCCESS - NAID={0} receiveSize={1} len={2} sendping={3}"), iNAID1, downloadData.Length, endidx, sendPing.ToString()));
							if (downloadData.Length <= 1)
							{
								WkEnv.Instance.Logger.debug(CWKLNG.NOWKT("sendData1: downloadData.Length <= 1"));
							}
							else
							{
								WkEnv.Instance.Logger.debug(CWKLNG.NOWKT("sendData1: downloadData[1] = " + downloadData[1]));
								// Status letter at index 1: anything other than P, E, F or X
								// accepts the batch, which is cleared and whose rows up to g_iNAID
								// are deleted. P clears the batch but keeps the rows, so they are
								// read again; E, F and X keep the batch for resending.
								if ((downloadData[1] != 'P') && (downloadData[1] != 'E') && (downloadData[1] != 'F') && downloadData[1] != 'X')
								{
									m_RawData.Clear();
									DeleteDBNA(g_iNAID);
									WkEnv.Instance.Logger.debug(LNG.DE(CWKLNG.NOWKT("sendData1: Datensatz {0} aus NA entfernt sendping={1}"), g_iNAID, sendPing.ToString()));
								}
								if (downloadData[1] == 'P')
								{
									m_RawData.Clear();
								}
								// X signals a busy server: show the busy state and wait 180 steps
								// before resending.
								if (downloadData[1] == 'X')
								{
									WkEnv.Instance.Logger.debug(LNG.DE(CWKLNG.NOWKT("sendData1 X: WAIT")));
										WkSchedulerVerbindungsStatus.Instance.ScheduleData(new WkVerbindungsStatus(WkVerbindungsStatus.EInstanzState.NetworkBusy, LNG.DE(CWKLNG.WKT_(78994))));
									DeleaySec(180);
								}
							}
							WkEnv.Instance.Logger.debug(CWKLNG.NOWKT("sendData1: done"));
						}
						else
						{
							// No data block: the same status-letter handling, and no ping is
							// pending afterwards.
							WkEnv.Instance.Logger.debug(LNG.DE(CWKLNG.NOWKT("sendData2: SUCCESS - NAID={0} receiveSize={1} len={2}"), iNAID1, downloadData.Length, endidx));
							if (downloadData.Length <= 1)
							{
								WkEnv.Instance.Logger.debug(CWKLNG.NOWKT("sendData2: downloadData.Length <= 1"));
							}
							else
							{
								WkEnv.Instance.Logger.debug(CWKLNG.NOWKT("sendData2: downloadData[1] = " + downloadData[1]));
								if ((downloadData[1] != 'P') && (downloadData[1] != 'E') && (downloadData[1] != 'F') && downloadData[1] != 'X')
								{
									m_RawData.Clear();
									DeleteDBNA(g_iNAID);
									WkEnv.Instance.Logger.debug(LNG.DE(CWKLNG.NOWKT("sendData2: Datensatz {0} aus NA entfernt"), g_iNAID));
								}
								if (downloadData[1] == 'P')
								{
									m_RawData.Clear();
								}
								if (downloadData[1] == 'X')
								{
									WkEnv.Instance.Logger.log(LNG.DE(CWKLNG.NOWKT("sendData X: Wait")));
										WkSchedulerVerbindungsStatus.Instance.ScheduleData(new WkVerbindungsStatus(WkVerbindungsStatus.EInstanzState.NetworkBusy, LNG.DE(CWKLNG.WKT_(78994))));
									DeleaySec(180);
								}
							}
							WkEnv.Instance.Logger.debug(CWKLNG.NOWKT("sendData2: done sendPing = false"));
							sendPing = false;
						}
						#endregion

						// A fully handled reply resets the failure backoff.
						pingExceptionTime = PING_EXCEPTION_TIME;
						// Traffic totals are logged about every megabyte of counted traffic.
						if (m_DataBytesCounter > 1000000)
						{
							WkEnv.Instance.Logger.debug(LNG.DE(CWKLNG.NOWKT("Datenkommunikation:  Bytes gesendet={0} empfangen={1} zeit={2}"), ThreadData.Instance.m_lSendBytes, ThreadData.Instance.m_lReceiveBytes, ThreadData.Instance.g_odtZeitErsteVerbindung));
							m_DataBytesCounter = 0;
						}

						// With the header NUL at index 1 or later, index 1 also sets the device
						// flags: E means not activated, F means BCID not registered, which sends
						// later passes into the not-registered wait.
						if (endidx > 1)
						{
							ThreadData.Instance.g_bDeviceActivatedAtServer = (downloadData[1] == 'E') ? false : true;
							ThreadData.Instance.g_bBCID_NichtRegistriert = downloadData[1] == 'F';
							if (!ThreadData.Instance.g_bDeviceActivatedAtServer || ThreadData.Instance.g_bBCID_NichtRegistriert)
							{
								if (ThreadData.Instance.g_bDeviceActivatedAtServer == false)
								{
									WkSchedulerVerbindungsStatus.Instance.ScheduleData(new WkVerbindungsStatus(WkVerbindungsStatus.EInstanzState.ResponseError, LNG.DE(CWKLNG.WKT_(73324))));
								}
								else if (ThreadData.Instance.g_bBCID_NichtRegistriert)
								{
									WkEnv.Instance.Logger.debug(CWKLNG.NOWKT("sendData3: NichtRegistriert " + m_RawData?.ToString()));
									// The batch is still in m_RawData here because F does not
									// clear it, so its first record class picks the message: a 101
									// record gets its own text when IstFremdfahrer() is false,
									// anything else a text naming the BCID or, when
									// IstFremdfahrer() is true, a different text.
									if (m_RawData.ToString().StartsWith(CWKLNG.NOWKT("101\t")))
									{
										if (!AppModus.IstFremdfahrer())
										{
											string sInfo = LNG.DE(CWKLNG.WKT_(99381));
											WkSchedulerVerbindungsStatus.Instance.ScheduleData(new WkVerbindungsStatus(WkVerbindungsStatus.EInstanzState.ResponseError, sInfo));
											WkEnv.Instance.Logger.log(sInfo);
											MobileMain.GetGrafikAdapter().ShowToast(sInfo);
										}
									}
									else
									{
										string sInfo;
										if (!AppModus.IstFremdfahrer())
										{
											sInfo = LNG.DE(CWKLNG.WKT_(98931), CBcSetup.Instance.m_strBCID);
										}
										else
										{
											sInfo = LNG.DE(CWKLNG.WKT_(99382));
										}
										WkSchedulerVerbindungsStatus.Instance.ScheduleData(new WkVerbindungsStatus(WkVerbindungsStatus.EInstanzState.ResponseError, sInfo));
										WkEnv.Instance.Logger.log(sInfo);
										MobileMain.GetGrafikAdapter().ShowToast(sInfo);
									}
								}
								WkEnv.Instance.Logger.debug(CWKLNG.NOWKT("Analyse Receive -> WAIT ") + GetPingTime());
								// Wait pingtime steps before the next attempt; Resume or
								// StopRequest end it early.
								DeleaySec(GetPingTime());
								WkEnv.Instance.Logger.debug(CWKLNG.NOWKT("Analyse Receive -> DONE WAIT ") + GetPingTime());
							}
						}
						// Brief pause and connecting status before the next normal pass.
						if (ThreadData.Instance.g_bDeviceActivatedAtServer && !ThreadData.Instance.g_bBCID_NichtRegistriert)
						{
							WkUtil.Sleep(200);
							WkSchedulerVerbindungsStatus.Instance.ScheduleData(new WkVerbindungsStatus(WkVerbindungsStatus.EInstanzState.NetworkConnecting));
						}

					}
					catch (Exception ex)
					{
						// Failure path: wait one step, then compute pt, the configured ping time
						// raised to at least 60, as the backoff ceiling.
						WkUtil.Sleep(ServiceWorkerDelay);
						int pt = WkSessionData.Instance.INI_Kommunikation.GetInt(CWKLNG.NOWKT("Server"), CWKLNG.NOWKT("pingtime"), 120);
						if (pt < 60)
							pt = 60;
						// Reported as ResponseError once the backoff has reached the ceiling,
						// otherwise as ServerError, with the wait and the exception text.
						WkSchedulerVerbindungsStatus.Instance.ScheduleData(new WkVerbindungsStatus(pingExceptionTime >= pt ?
							WkVerbindungsStatus.EInstanzState.ResponseError : WkVerbindungsStatus.EInstanzState.ServerError,
							CWKLNG.NOWKT("Wait ") + pingExceptionTime + CWKLNG.CRLF + ex.ToString()));
						// Only the first failure in a series logs full details; when ETIMEDOUT
						// appears past the first character of the text, just the message is
						// logged.
						if (m_Httperror == false)
						{
							string excStr = ex.ToString();
							if (excStr.IndexOf(CWKLNG.NOWKT("ETIMEDOUT")) > 0)
								excStr = CWKLNG.BL2 + ex.Message;
							else
								excStr = CWKLNG.CR + CWKLNG.BL2 + excStr;
							WkEnv.Instance.Logger.warn(CWKLNG.NOWKT("PrabordService-Loop Http Connection failed ")
								+ System.DateTime.Now.ToString() + CWKLNG.NOWKT(" STATUS:")
								+ MobileMain.GetOsAdapter().GetWkAnalyseInternet().ConnectedStatusDesc()
								+ CWKLNG.CR + CWKLNG.NOWKT("Detail Information:") + CWKLNG.CR
								+ excStr);
							CNetWorkLogger.Instance.LogNetworkState(MobileMain.GetOsAdapter().GetTelephony(), true);
						}

						m_Httperror = true;
						LogServerIPAddress(session);
						WkEnv.Instance.Logger.warn(CWKLNG.NOWKT("PrabordService Connection failed NA=") + m_AnzNachrichtenausgang + CWKLNG.NOWKT(" WAIT=") + pingExceptionTime + " " + ex.Message);
						// Wait pingExceptionTime steps; Resume resets the backoff, shows
						// Disconnect and retries after two more steps.
						for (int i = 0; i < pingExceptionTime; i++)
						{
							WkUtil.Sleep(ServiceWorkerDelay);
							if (m_Resume)
							{
								pingExceptionTime = PING_EXCEPTION_TIME;
								WkVerbindungsStatus.SetCurrentStatus(WkVerbindungsStatus.EInstanzState.Disconnect);
								WkUtil.Sleep(2 * ServiceWorkerDelay);
								break;
							}
							if (m_DoExit)
							{
								break;
							}
						}

						if (m_Resume)
						{
							continue;
						}

						// Grow the backoff by a random factor of 1.5 to 2.99, so 10 steps become
						// 15 to 29. It is capped at pt, and reaching the cap is reported as
						// ResponseError.
						pingExceptionTime = (int)(((150 + r.Next(0, 150)) / 100.0) * pingExceptionTime);
						if (pingExceptionTime > pt)
						{
							pingExceptionTime = pt;
							WkSchedulerVerbindungsStatus.Instance.ScheduleData(new WkVerbindungsStatus(WkVerbindungsStatus.EInstanzState.ResponseError));
						}
					}

					// Background mode leaves after the first pass that gets here; passes that
					// continue stay in the loop, and this exit neither sets StopDone nor disposes.
					if (ServiceWorkerIsBackgroundTask)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Waits up to sek steps of ServiceWorkerDelay. Returns false as soon as Resume or
		/// StopRequest has been signalled, true after the full wait; neither flag is cleared here.
		/// </summary>
		bool DeleaySec(int sek)
		{
			for (int i = 0; i < sek; i++)
			{
				WkUtil.Sleep(ServiceWorkerDelay);
				if (m_Resume)
				{
					return false;
				}
				if (m_DoExit)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Resolves the configured server host through DNS and logs all its addresses separated by
		/// ';'. A malformed URL or failed lookup is only logged; the lookup blocks the calling
		/// thread.
		/// </summary>
		private static void LogServerIPAddress(WkSessionData session)
		{
			string hostname = session.INI_Kommunikation.GetString(CWKLNG.NOWKT("Server"), CWKLNG.NOWKT("servername"), CWKLNG.NOWKT("http://203.0.113.10"));

			try
			{
				Uri uri = new Uri(hostname);
				System.Net.IPHostEntry heserver = System.Net.Dns.GetHostEntry(uri.Host);
				string sIPAddress = "";
				foreach (System.Net.IPAddress ipheserver in heserver.AddressList)
				{
					sIPAddress += ipheserver.ToString() + CWKLNG.NOWKT(";");
				}
				WkEnv.Instance.Logger.log(CWKLNG.NOWKT("PrabordService ip-Adress of '{0}' is {1}"), uri.Host, sIPAddress);
			}
			catch (Exception ex)
			{
				WkEnv.Instance.Logger.log(CWKLNG.NOWKT("PrabordService ip-Adress of '{0}' could not be obtained: {1}"), hostname, ex.Message);
			}
		}

		/// <summary>
		/// Scheduler callback with the current number of queued outgoing rows.
		/// </summary>
		private void NachrichtenAusgangListener(WkNachrichtenAusgang NachrichtenAusgang)
		{
			m_AnzNachrichtenausgang = NachrichtenAusgang.Anzahl;
		}

		/// <summary>
		/// Returns true in every case; LoadDataFromDB reads nothing when it returns false.
		/// </summary>
		public bool CheckPowerStatus()
		{
			return true;
		}

		/// <summary>
		/// Deletes this application's log_* files except the one the logger writes, its input0* and
		/// output0* files, and log_* files in the directory obtained by replacing one application
		/// folder name in the log path with another. Each failed deletion is ignored.
		/// </summary>
		private static void DeleteLogFiles()
		{
			int loglevel = 0;
			string logDir = WkEnv.Instance.GetLogDir();
			string logDirWksh = logDir.Replace(CWKLNG.NOWKT("Valralix.Prabord"), CWKLNG.NOWKT("Valralix.WkShell"));
			string[] dirInput = null;
			string[] dirOutput = null;
			string[] dirLog = null;
			string[] dirModemLog = null;
			string[] dirLogWksh = null;
			dirInput = WkFileUtils.GetDirList(logDir, CWKLNG.NOWKT("input0*.*"));
			dirOutput = WkFileUtils.GetDirList(logDir, CWKLNG.NOWKT("output0*.*"));
			dirLog = WkFileUtils.GetDirList(logDir, CWKLNG.NOWKT("log_*.*"));
			if (loglevel != 0)
			{
				dirModemLog = WkFileUtils.GetDirList(logDir, CWKLNG.NOWKT("ModemStatus_*.*"));
			}
			try
			{
				// A failed listing of the second log directory leaves dirLogWksh null, and it is
				// skipped below.
				dirLogWksh = WkFileUtils.GetDirList(logDirWksh, CWKLNG.NOWKT("log_*.*"));
			}
			catch
			{
			}
			foreach (string file in dirLog)
			{
				if (WkEnv.Instance.Logger.FileName != file)
				{
					try
					{
						WkFileUtils.DeleteFile(file);
					}
					catch
					{
					}
				}
			}
			foreach (string file in dirInput)
			{
				try
				{
					WkFileUtils.DeleteFile(file);
				}
				catch
				{
				}
			}
			foreach (string file in dirInput)
			{
				try
				{
					WkFileUtils.DeleteFile(file);
				}
				catch
				{
				}
			}
			foreach (string file in dirOutput)
			{
				try
				{
					WkFileUtils.DeleteFile(file);
				}
				catch
				{
				}
			}
			if (dirLogWksh != null)
			{
				foreach (string file in dirLogWksh)
				{
					try
					{
						WkFileUtils.DeleteFile(file);
					}
					catch
					{
					}
				}
			}
			if (dirModemLog != null)
			{
				foreach (string file in dirModemLog)
				{
					try
					{
						WkFileUtils.DeleteFile(file);
					}
					catch
					{
					}
				}
			}
		}

		/// <summary>
		/// Uploads all INI_* files of the application directory on a background thread. The lock
		/// makes a call return at once while a previous upload is flagged running and its thread is
		/// absent or alive; a flagged thread that has ended does not block a new start.
		/// </summary>
		public static void SendIniFiles()
		{
			lock (m_SendIniFilesSemaphore)
			{
				if (m_SendIniFilesThread == null || m_SendIniFilesThread.IsAlive)
				{
					if (m_SendIniFilesRunning == true)
						return;
				}

				m_SendIniFilesRunning = true;
			}

			m_SendIniFilesThread = new Thread(() =>
			{
				StringBuilder downloadData = new StringBuilder();
				string fileName;
				string appdir = WkEnv.Instance.GetApplicationDir();
				string[] dirInput = null;
				string cmd = "";
				cmd = CWKLNG.NOWKT("DELETEINI");
				dirInput = WkFileUtils.GetDirList(appdir, CWKLNG.NOWKT("INI_*.*"));
				string logDir = WkEnv.Instance.GetLogDir();

				// With no INI files the flags are cleared and nothing is sent, not even the delete
				// command.
				if (dirInput == null || dirInput.Length == 0)
				{
					lock (m_SendIniFilesSemaphore)
					{
						m_SendIniFilesThread = null;
						m_SendIniFilesRunning = false;
					}
					return;
				}

				//init automatic up/download some files
				string[] str = new string[]{WkSessionData.Instance.INI_Kommunikation.GetString(CWKLNG.NOWKT("Server"), CWKLNG.NOWKT("servername"), CWKLNG.NOWKT("http://203.0.113.10")),
					CWKLNG.COLON, "", "", "", CWKLNG.NOWKT("&cmd=" + cmd + CWKLNG.NOWKT("&param=")),  CBcSetup.Instance.m_strBCID};
				str[2] = WkSessionData.Instance.INI_Kommunikation.GetInt(CWKLNG.NOWKT("Server"), CWKLNG.NOWKT("serverport"), 80).ToString();
				str[3] = CWKLNG.NOWKT("/webconn/FileUpload.aspx?dummy=");
				str[4] = Environment.TickCount.ToString();
				string receiveUrlStr = string.Concat(str);
				string hostname = WkSessionData.Instance.INI_Kommunikation.GetString(CWKLNG.NOWKT("Server"), CWKLNG.NOWKT("HostHeader"), "");
				// First an empty upload named INI_DELETE.txt carrying cmd=DELETEINI and the BCID,
				// then each file with cmd=DOWNLOADINI.
				int status = SendFile(CWKLNG.NOWKT("INI_DELETE.txt"), receiveUrlStr, new byte[]{}, downloadData, hostname);

				string cmdstr = CWKLNG.NOWKT("cmd=DOWNLOADINI&param=") + CBcSetup.Instance.m_strBCID;
				int icount = 0;
				if (dirInput != null)
				{
					foreach (string path in dirInput)
					{
						// The name relative to appdir is the listed path with appdir's length cut
						// off.
						fileName = path.Substring(appdir.Length);
						downloadData.Clear();
						status = SendFile("", fileName, appdir, cmdstr, downloadData, false, hostname);
						// A failed file is logged and the rest are still sent; icount only counts
						// successes.
						if (status < 0)
						{
							WkEnv.Instance.Logger.error(LNG.DE(CWKLNG.WKT_(75884), fileName));
                        }
						else
						{
							++icount;
							WkEnv.Instance.Logger.log(LNG.DE(CWKLNG.WKT_(76575), path, status.ToString()));
						}
					}
				}

				// Clear the flags under the lock so the next command can start a new thread.
				lock (m_SendIniFilesSemaphore)
				{
					m_SendIniFilesThread = null;
					m_SendIniFilesRunning = false;
				}
			});

			m_SendIniFilesThread.Start();
		}

		/// <summary>
		/// Same pattern as SendIniFiles for log files: send the DELETELOG command, then input* and
		/// output* files, the last log_* and GPSStatus_* files in sorted order within count and
		/// size limits, and finally the log_* files of the second log directory.
		/// </summary>
		public static void SendLogFiles()
		{
			lock (m_SendLogFilesSemaphore)
			{
				if (m_SendLogFilesThread == null || m_SendLogFilesThread.IsAlive)
				{
					if (m_SendLogFilesRunning == true)
						return;
				}

				m_SendLogFilesRunning = true;
			}

			m_SendLogFilesThread = new Thread(() =>
			{
				StringBuilder downloadData = new StringBuilder();
				string fileName;
				WkSessionData session = WkSessionData.Instance;
				string appdir = WkEnv.Instance.GetApplicationDir();
				string logDir = WkEnv.Instance.GetLogDir();
				string cmd = "";
				string logDirWksh = logDir.Replace(CWKLNG.NOWKT("Valralix.Prabord"), CWKLNG.NOWKT("Valralix.WkShell"));

				string[] dirInput = null;
				string[] dirOutput = null;
				string[] dirLog = null;
				string[] dirGpsLog = null;
				string[] dirLogWksh = null;

				cmd = CWKLNG.NOWKT("DELETELOG");
				dirInput = WkFileUtils.GetDirList(logDir, CWKLNG.NOWKT("input*.*"));
				dirOutput = WkFileUtils.GetDirList(logDir, CWKLNG.NOWKT("output*.*"));
				dirLog = WkFileUtils.GetDirList(logDir, CWKLNG.NOWKT("log_*.*"));
				dirGpsLog = WkFileUtils.GetDirList(logDir, CWKLNG.NOWKT("GPSStatus_*.*"));
				try
				{
					dirLogWksh = WkFileUtils.GetDirList(logDirWksh, CWKLNG.NOWKT("log_*.*"));
				}
				catch
				{
				}

				// Nothing is sent when all five lists are empty or missing.
				if ((dirInput == null) || (dirInput.Length == 0))
				{
					if ((dirOutput == null) || (dirOutput.Length == 0))
					{
						if ((dirLog == null) || (dirLog.Length == 0))
						{
							if ((dirGpsLog == null) || (dirGpsLog.Length == 0))
							{
								if ((dirLogWksh == null) || (dirLogWksh.Length == 0))
								{
									lock (m_SendLogFilesSemaphore)
									{
										m_SendLogFilesThread = null;
										m_SendLogFilesRunning = false;
									}
									return;
								}
							}
						}
					}
				}

				//init automatic up/download some files
				string[] str = new string[]{session.INI_Kommunikation.GetString(CWKLNG.NOWKT("Server"), CWKLNG.NOWKT("servername"), CWKLNG.NOWKT("http://203.0.113.10")),
					CWKLNG.COLON, "", "", "", CWKLNG.NOWKT("&cmd=" + cmd + CWKLNG.NOWKT("&param=")),  CBcSetup.Instance.m_strBCID};
				str[2] = session.INI_Kommunikation.GetInt(CWKLNG.NOWKT("Server"), CWKLNG.NOWKT("serverport"), 80).ToString();
				str[3] = CWKLNG.NOWKT("/webconn/FileUpload.aspx?dummy=");
				str[4] = Environment.TickCount.ToString();
				string receiveUrlStr = string.Concat(str);
				string hostname = session.INI_Kommunikation.GetString(CWKLNG.NOWKT("Server"), CWKLNG.NOWKT("HostHeader"), "");

				int status = SendFile(CWKLNG.NOWKT("INI_DELETE.txt"), receiveUrlStr, new byte[]{}, downloadData, hostname);

				//send files
				string cmdstr = CWKLNG.NOWKT("cmd=DOWNLOADINI&param=") + CBcSetup.Instance.m_strBCID;
				int icount = 0;
				List<string> sendFiles = new List<string>();
				if (dirInput != null) sendFiles.AddRange(dirInput);
				if (dirOutput != null) sendFiles.AddRange(dirOutput);
				// Take log_* files from the end of the sorted list. Both limits are checked after
				// adding, so the file that crosses one is included; the count test uses the value
				// before its increment, allowing at most 52 files or stopping once the sizes pass
				// 10,000,000 bytes.
				if ((dirLog != null) && (dirLog.Length > 0))
				{
					int fcount = 0;
					long fSum = 0;
					Array.Sort(dirLog);
					for (int i = dirLog.Length - 1; i >= 0; --i)
					{
						fSum += WkFileUtils.FileSize(dirLog[i]);
						sendFiles.Add(dirLog[i]);
						if (fcount++ > 50)
							break;
						if (fSum > 10000000)
							break;
					}
				}
				// Same for GPS files, with at most 102 files or until the sizes pass 20,000,000
				// bytes.
				if ((dirGpsLog != null) && (dirGpsLog.Length > 0))
				{
					int fcount = 0;
					long fSum = 0;
					Array.Sort(dirGpsLog);
					for (int i = dirGpsLog.Length - 1; i >= 0; --i)
					{
						fSum += WkFileUtils.FileSize(dirGpsLog[i]);
						sendFiles.Add(dirGpsLog[i]);
						if (fcount++ > 100)
							break;
						if (fSum > 20000000)
							break;
					}
				}
				if (sendFiles != null)
				{
					foreach (string path in sendFiles)
					{
						// Each upload name is a fixed prefix plus the path relative to logDir.
						fileName = path.Substring(logDir.Length);
						downloadData.Clear();
						status = SendFile(CWKLNG.NOWKT("Prabord_"), fileName, logDir, cmdstr, downloadData, false, hostname);
						if (status < 0)
						{
							WkEnv.Instance.Logger.error(LNG.DE(CWKLNG.WKT_(75884), fileName));
                        }
						else
						{
							++icount;
							WkEnv.Instance.Logger.log(LNG.DE(CWKLNG.WKT_(76575), path, status.ToString()));
						}

					}
				}
				// Files of the second log directory go in descending name order; an exception
				// leaves status at -8888 and counts as failure, and the loop stops once more than
				// 100 uploads in total have succeeded.
				if (dirLogWksh != null)
				{
					//sort reverse order
					Array.Sort(dirLogWksh);
					Array.Reverse(dirLogWksh);

					foreach (string path in dirLogWksh)
					{
						fileName = path.Substring(logDirWksh.Length);
						downloadData.Clear();
						status = -8888;
						try
						{
							status = SendFile(CWKLNG.NOWKT("WkShell_"), fileName, logDirWksh, cmdstr, downloadData, false, hostname);
						}
						catch
						{
						}
						if (status < 0)
						{
							WkEnv.Instance.Logger.error(LNG.DE(CWKLNG.WKT_(75884), fileName));
                        }
						else
						{
							++icount;
							WkEnv.Instance.Logger.log(LNG.DE(CWKLNG.WKT_(76575), path, status.ToString()));
						}
						if (icount > 100)
							break;
					}
				}

				lock (m_SendLogFilesSemaphore)
				{
					m_SendLogFilesThread = null;
					m_SendLogFilesRunning = false;
				}
			});

			m_SendLogFilesThread.Start();
		}

		/// <summary>
		/// Uploads a picture or signature file under BCID + '__' + name, the same upload name
		/// LoadDataFromDB puts in the batch. A failure shows a toast and is logged; the result goes
		/// back to ServiceWorker, which chooses between retry and deletion.
		/// </summary>
		private static int SendPictureFile(string filename, string path, StringBuilder downloadData, string strHost)
		{
			int rc = SendFile(CBcSetup.Instance.m_strBCID + CWKLNG.NOWKT("__"), filename, path, "", downloadData, true, strHost);

			if (rc < 0)
			{
				MobileMain.GetGrafikAdapter().ShowToast(LNG.DE(CWKLNG.WKT_(75916)) + CWKLNG.CR + LNG.DE(CWKLNG.WKT_(6068)) + CWKLNG.COLONBL + filename, true);
				WkEnv.Instance.Logger.error(LNG.DE(CWKLNG.WKT_(75916)) + CWKLNG.COLONBL + LNG.DE(CWKLNG.WKT_(6068)) + CWKLNG.COLONBL + filename);
			}
			else
			{
				WkEnv.Instance.Logger.log(LNG.DE(CWKLNG.WKT_(76575), filename, rc.ToString()));
			}
			return rc;
		}

		/// <summary>
		/// Checks and reads a local file, then uploads it through the five-argument overload.
		/// Returns 0 without uploading for an empty name, -101 when the size is zero or less, -102
		/// above 4,999,999 bytes (reported as 4882 KB), -103 when reading yields nothing, otherwise
		/// the upload status.
		/// </summary>
		private static int SendFile(string prefix, string filename, string path, string httpQuery, StringBuilder downloadData, bool showToastOnError, string strHost)
		{
			if (String.IsNullOrEmpty(filename))
			{
				return 0;
			}

			WkSessionData session = WkSessionData.Instance;
			string strUrl = session.INI_Kommunikation.GetString(CWKLNG.NOWKT("Server"), CWKLNG.NOWKT("servername"), CWKLNG.NOWKT("http://203.0.113.10"))
					+ CWKLNG.COLON + session.INI_Kommunikation.GetInt(CWKLNG.NOWKT("Server"), CWKLNG.NOWKT("serverport"), 80).ToString()
					+ CWKLNG.NOWKT("/webconn/FileUpload.aspx?dummy=")
					+ Environment.TickCount.ToString();
			// Extra query parameters such as cmd=... are appended after the dummy tick value.
			if (!String.IsNullOrEmpty(httpQuery))
			{
				strUrl += CWKLNG.NOWKT("&") + httpQuery;
			}

			string fileName;
			// Join path and name, adding the platform separator only when path lacks a trailing
			// slash or backslash.
			if (path.EndsWith(CWKLNG.NOWKT("/")) || path.EndsWith(CWKLNG.NOWKT("\\")))
			{
				fileName = path + filename;
			}
			else
			{
				fileName = path + WkEnv.Instance.FileSep + filename;
			}

			int maxSize = 5000000 - 1;
			long len = WkFileUtils.FileSize(fileName);
			if (len <= 0)
			{
				WkEnv.Instance.Logger.error(LNG.DE(CWKLNG.WKT_(76572), filename));
				if (showToastOnError)
				{
					MobileMain.GetGrafikAdapter().ShowToast(LNG.DE(CWKLNG.WKT_(76572), filename));
				}
				return -101;
			}
			else if (len > maxSize)
			{
				WkEnv.Instance.Logger.error(LNG.DE(CWKLNG.WKT_(76573), filename, (maxSize / 1024).ToString()));
				if (showToastOnError)
				{
					MobileMain.GetGrafikAdapter().ShowToast(LNG.DE(CWKLNG.WKT_(76573), filename, (maxSize / 1024).ToString()));
				}
				return -102;
			}

			byte[] byte_fileContent = WkFileUtils.GetFileAsByteArray(fileName, maxSize);

			if ((byte_fileContent == null) || (byte_fileContent.Length == 0))
			{
				if (showToastOnError)
				{
					MobileMain.GetGrafikAdapter().ShowToast(LNG.DE(CWKLNG.WKT_(76574), filename));
				}
				WkEnv.Instance.Logger.error(LNG.DE(CWKLNG.WKT_(75916)) + CWKLNG.COLONBL + LNG.DE(CWKLNG.WKT_(6068)) + CWKLNG.COLONBL + filename);
				return -103;
			}

			return SendFile(prefix + filename, strUrl, byte_fileContent, downloadData, strHost);
		}

		/// <summary>
		/// Posts bUploadData under fileName to strUrl and returns the web client's status; the
		/// reply lands in downloadData, which is cleared first. A null array returns 0, while an
		/// empty array is still uploaded, as the delete commands do.
		/// </summary>
		private static int SendFile(string fileName, string strUrl, byte[] bUploadData, StringBuilder downloadData, string strHost)
		{
			if (bUploadData == null)
			{
				return 0;
			}

			JalreRio.IWkWebClient webclient_instance = MobileMain.GetOsAdapter().GetWkWebClient();
			if (webclient_instance != null)
				webclient_instance.PKCStype = WkSessionData.Instance.INI_Kommunikation.GetString(CWKLNG.NOWKT("Auth"), CWKLNG.NOWKT("KeyStore"), CWKLNG.NOWKT("PKCS12"));

			downloadData.Clear();

			int status;
			// https: URLs use the client-certificate upload when a keystore type is configured;
			// every other URL goes to the plain HTTP upload.
			if (strUrl.StartsWith(CWKLNG.NOWKT("https:")))
			{
				string keystore_path = null;
				string cacertstore_path = null;
				string pkcs_pwd = null;

				if (!string.IsNullOrEmpty(webclient_instance.PKCStype))
					status = webclient_instance.UploadFileHttpsClientCert(strUrl, fileName, keystore_path, cacertstore_path, pkcs_pwd, bUploadData, downloadData);
                else
					status = webclient_instance.UploadFileHttps(strUrl, fileName, bUploadData, downloadData, strHost);
            }
			else
			{
				status = webclient_instance.UploadFileHttp(strUrl, fileName, bUploadData, downloadData, strHost);
            }

            return status;
		}

		/// <summary>
		/// Deletes every queued row with NA_ID up to and including iNAID between TR.Begin and
		/// TR.End, then publishes the remaining row count, which reaches
		/// NachrichtenAusgangListener. Batches are read in ascending NA_ID order, so passing
		/// g_iNAID 57 removes the whole accepted batch ending at row 57.
		/// </summary>
		public void DeleteDBNA(int iNAID)
		{
			CDbCursorSql cursor = new CDbCursorSql();
			TR.Begin();

			string strSql = string.Format(PrabordDB.CWKLNG.NOWKT("DELETE FROM Nachrichtenausgang WHERE NA_ID <= {0}"), iNAID);
			WkEnv.Instance.Logger.debug(CWKLNG.NOWKT("DeleteDBNA: ") + strSql);
			cursor.SQLExecute(strSql);

			strSql = PrabordDB.CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Nachrichtenausgang");
			cursor.Open(strSql);
			int iNachrichtenausgang = cursor.GetInt(PrabordDB.CWKLNG.NOWKT("ANZ"));
			cursor.Close();
			WkScheduler.Instance.ScheduleData(new WkNachrichtenAusgang(iNachrichtenausgang));
			TR.End();
		}

		/// <summary>
		/// Appends a batch of queued rows in NA_ID order to data and returns the last NA_ID
		/// appended, or -1. Outside send-all mode rows are only sent once their NA_SCORE values sum
		/// to at least 100 or more than 100 rows wait. offset is reset here and counts two bytes
		/// per character.
		/// </summary>
		public int LoadDataFromDB(StringBuilder data, int maxsize, ref int offset)
		{
			int iNAID = -1;
			if (!CheckPowerStatus())
			{
				WkEnv.Instance.Logger.log(CWKLNG.NOWKT("CheckPowerStatus: battery empty"));
				return iNAID;
			}
			CDbCursorSql cursor = new CDbCursorSql();
			TimeSpan timespan = TimeSpan.FromSeconds(WkSessionData.Instance.INI_Kommunikation.GetInt(CWKLNG.NOWKT("Server"), CWKLNG.NOWKT("sendtime"), 3600));
			int database_score = 0;
			int score = 0;
			offset = 0;
			DateTime lastTime = lastSendTime;
			// More than sendtime seconds (default 3600) since the last non-empty read lifts the
			// score threshold.
			if ((DateTime.Now - lastTime) > timespan)
			{
				sendAllMsg = true;
			}
			if (!sendAllMsg)
			{
				try
				{
					cursor.Open(PrabordDB.CWKLNG.NOWKT("SELECT NA_SCORE FROM Nachrichtenausgang ORDER BY NA_ID ASC"));
					if (!cursor.MoveFirst())
					{
						cursor.Close();
						return iNAID;
					}
				}
				catch
				{
					cursor.Close();
					return iNAID;
				}
				const int neededscore = 100;
				database_score = 0;
				// Sum scores from the oldest row on. Scores 30, 40, 50 reach 120 at the third row
				// and the batch is sent; two rows of 10 end at 20 and -1 is returned.
				while (true)
				{
					if (database_score >= 100)
						break;
					int recscore = cursor.GetInt(PrabordDB.CWKLNG.NOWKT("NA_SCORE"));
					score = score + recscore;
					if (score >= neededscore)
					{
						break;
					}
					if (!cursor.MoveNext())
					{
						break;
					}
					database_score++;
				}

				if (database_score < 100 && score < neededscore)
				{
					cursor.Close();
					return -1;
				}
			}

			// Each row's text is split over four columns and joined again below.
			cursor.Open(PrabordDB.CWKLNG.NOWKT("SELECT NA_ID,NA_DATEN,NA_DATEN2,NA_DATEN3,NA_DATEN4 FROM Nachrichtenausgang ORDER BY NA_ID ASC"));
			if (!cursor.MoveFirst())
			{
				// Empty table: zero the count and go back to score gating for the next reads.
				m_AnzNachrichtenausgang = 0;
				sendAllMsg = false;
				cursor.Close();
				return -1;
			}
			sendAllMsg = true;
			lastSendTime = DateTime.Now;
			// At most 150 rows and about 8000 characters (offset 16000) per batch; with maxsize
			// 65536 the 16000 limit is the one reached first.
			for (int rec_cnt = 0; rec_cnt < 150; rec_cnt++)
			{
				if (offset >= 16000 || offset >= maxsize - 256)
				{
					break;
				}
				int iPrevNAID = iNAID;
				iNAID = cursor.GetInt(PrabordDB.CWKLNG.NOWKT("NA_ID"));
				string strDatenBlock = cursor.GetString(PrabordDB.CWKLNG.NOWKT("NA_DATEN"));
				string next_strDatenBlock = cursor.GetString(PrabordDB.CWKLNG.NOWKT("NA_DATEN2"));
				strDatenBlock = strDatenBlock + next_strDatenBlock;
				next_strDatenBlock = cursor.GetString(PrabordDB.CWKLNG.NOWKT("NA_DATEN3"));
				strDatenBlock = strDatenBlock + next_strDatenBlock;
				next_strDatenBlock = cursor.GetString(PrabordDB.CWKLNG.NOWKT("NA_DATEN4"));
				strDatenBlock = strDatenBlock + next_strDatenBlock;
				// Classes 131, 122, 500, 710 and 101 must open a batch: if rows or an
				// acknowledgement already sit in data, stop before this row and return the
				// previous NA_ID, which is -1 when no row was appended yet.
				if (strDatenBlock.StartsWith(CWKLNG.NOWKT("131\t")) ||
					strDatenBlock.StartsWith(CWKLNG.NOWKT("122\t")) ||
					strDatenBlock.StartsWith(CWKLNG.NOWKT("500\t")) ||
					strDatenBlock.StartsWith(CWKLNG.NOWKT("710\t")) ||
					strDatenBlock.StartsWith(CWKLNG.NOWKT("101\t")))
					if ((rec_cnt > 0) || (data.Length > 0))
					{
						iNAID = iPrevNAID;
						break;
					}

				// Rows after the first are separated by a backspace character, counted as 2 bytes.
				if (rec_cnt > 0)
				{
					data.Append(CWKLNG.NOWKT("\x08"));
					offset += 2;
				}

				data.Append(strDatenBlock);
				offset += (strDatenBlock.Length * 2);

				// 911 and 101 rows close the batch right after being appended.
				if (strDatenBlock.StartsWith(CWKLNG.NOWKT("911\t")) ||
					strDatenBlock.StartsWith(CWKLNG.NOWKT("101\t")))
				{
					break;
				}
				// File-carrying rows get a NUL, the upload name (BCID + '__' + file name), another
				// NUL and the local file name; ServiceWorker reads these two fields back to upload
				// the file.
				if (strDatenBlock.StartsWith(CWKLNG.NOWKT("131\t")) ||
					strDatenBlock.StartsWith(CWKLNG.NOWKT("122\t")) ||
					strDatenBlock.StartsWith(CWKLNG.NOWKT("500\t")) ||
					strDatenBlock.StartsWith(CWKLNG.NOWKT("101\t")))
				{
					data.Append((char)0);
					string OtText;
					CStringArray abStringPtrArray = new CStringArray();
					// 500 rows are split into 19 tab fields with the file name in field 17; when
					// field 18 is WVG, the name is written first and the local name is left empty,
					// so no upload happens.
					if ((strDatenBlock.IndexOf(CWKLNG.NOWKT("500\t"))) == 0)
					{
						TourenUtils.DatenAufbereiten(strDatenBlock, abStringPtrArray, 19, '\t');
						OtText = abStringPtrArray.GetAt(17);
						if (abStringPtrArray.GetAt(18) != CWKLNG.NOWKT("WVG"))
						{
							data.Append(CBcSetup.Instance.m_strBCID + CWKLNG.NOWKT("__") + OtText);
							data.Append((char)0);
							data.Append(OtText);
							break;
						}
						data.Append(OtText);
						data.Append((char)0);
						data.Append("");
						break;
					}

					// Other file rows are split into 13 fields with the file name in field 12.
					TourenUtils.DatenAufbereiten(strDatenBlock, abStringPtrArray, 13, '\t');
					OtText = abStringPtrArray.GetAt(12);

					data.Append(CBcSetup.Instance.m_strBCID + CWKLNG.NOWKT("__") + OtText);
					data.Append((char)0);
					data.Append((OtText));
					break;
				}


				// An NA_ID of 0 also ends the batch.
				if ((iNAID == 0) || (!cursor.MoveNext()))
				{
					break;
				}
			}
			cursor.Close();
			return iNAID;
		}

		/// <summary>
		/// Frames a batch for posting. The plain header is the BCID padded with blanks to 19
		/// characters, a NUL, the NA_ID as 4 little-endian bytes, the constant 1000 as 2 bytes and
		/// the character count as 2 bytes; each character follows as 2 little-endian bytes. NA_ID
		/// 300 gives 0x2C 0x01 0x00 0x00 and 1000 gives 0xE8 0x03.
		/// </summary>
		public static byte[] BuildDataRecordToSend(StringBuilder rawData, int iNAID1)
		{
			StringBuilder tempFeld = new StringBuilder();
			string BCID = CBcSetup.Instance.m_strBCID;
			// A BCID of 20 or more characters cannot fit the 19-character field and aborts with an
			// exception.
			if (BCID.Length >= 20)
				throw new WkException(LNG.DE(CWKLNG.WKT_(73327)));
			while (BCID.Length < 19) BCID += CWKLNG.BL;
			tempFeld.Append(BCID);
			tempFeld.Append(CWKLNG.NOWKT("\x00"));
			tempFeld.Append((char)(iNAID1 & 0xff));
			tempFeld.Append((char)((iNAID1 >> 8) & 0xff));
			tempFeld.Append((char)((iNAID1 >> 16) & 0xff));
			tempFeld.Append((char)((iNAID1 >> 24) & 0xff));
			int iNumAu = 1000;
			tempFeld.Append((char)(iNumAu & 0xff));
			tempFeld.Append((char)((iNumAu >> 8) & 0xff));
			// Only the low 16 bits of the character count are written.
			int MDELen = rawData.Length;
			tempFeld.Append((char)(MDELen & 0xff));
			tempFeld.Append((char)((MDELen >> 8) & 0xff));
			int j;
			for (int i = 0; i < rawData.Length; i++)
			{
				j = rawData[i];
				tempFeld.Append((char)(j & 0xff));
				tempFeld.Append((char)((j >> 8) & 0xff));
			}
			// encode6 writes into a fixed 32768-byte buffer and returns the encoded length; zero
			// or less is turned into an exception below.
			byte[] coded = new byte[32768];
			byte[] chars = new byte[tempFeld.Length];
			for (int i = 0; i < tempFeld.Length; i++)
			{
				chars[i] = (byte)tempFeld[i];
			}
			int coded_len = 0;
			lock (BuildDataRecordToSend_Encode)
			{
				coded_len = BuildDataRecordToSend_Encode.encode6(chars, tempFeld.Length, coded);
			}
			if (coded_len <= 0)
			{
				throw new WkException(LNG.DE(CWKLNG.NOWKT("Error encode6: invalid len.")));
			}
			// Frame: two bytes of value 2, the encoded data, then one byte of value 3, for a total
			// of coded_len + 3 bytes.
			byte[] encodedcoded = new byte[coded_len + 3];
			encodedcoded[0] = 2;
			encodedcoded[1] = 2;
			for (int i = 0; i < coded_len; i++)
			{
				encodedcoded[i + 2] = coded[i];
			}
			encodedcoded[coded_len + 3 - 1] = 3;

			return encodedcoded;
		}
	}
}
