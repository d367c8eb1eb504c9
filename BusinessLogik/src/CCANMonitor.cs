/*
 * Shows a live monitor page for CAN frame data and the ignition state, and gives static helpers
 * that call named functions on the device-specific "DeviceIO" module. The page builds two labels,
 * then registers with the CAN and sensor schedulers, and each callback rewrites one label's text.
 * Every DeviceHardware helper runs the same checks in the same order: OS adapter, then module
 * lookup, then the Enabled flag, and only then InvokeFunction, mapping each outcome to an int
 * code. CHECK_DATA and CHECK_SATZARTEN only hold public fields and have no logic.
 */
using System;
using System.Text;

using JalreRio;

namespace BusinessLogik
{
	//--------------------------------------------------------------------------------------------------------------------------------------
	#region dlg CANMonitor
	public class CCANMonitor : PrabordBasePage
	{
		/// <summary>
		/// Receive buffer for one frame's payload, reused on every call; GetCanData returns how
		/// many bytes are valid.
		/// </summary>
		byte[] CanData = new byte[40];

		//---------------------------------------------------------------------------
		public static CCANMonitor ShowDialog(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent)
		{
			// Nothing else is needed to start the page, because the constructor builds it and
			// subscribes the listeners.
			return new CCANMonitor(grafikAdapter, parent);
		}

		//--------------------------------------------------------------------------------------------------------------------------------------
		public CCANMonitor(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent)
			: base(692, grafikAdapter, parent, true)
		{
			// A statistics entry for this page is written before the page is built.
			PrabordDB.LogDBStatistik(CWKLNG.NOWKT("CCANMonitor"));

			// The listeners are registered at the end of InitializePage, so updates can arrive as
			// soon as the constructor returns.
			InitializePage();
		}

		//---------------------------------------------------------------------------
		// Two labels that the CAN and sensor listeners fill while the page is shown.
		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetDefaultOrientationMode();

			SetTitel(string.Empty);

			AddFiller(AutoID, BelowPreviousElement, 1);
			// The ignition label starts with a direct reading, which is -1 when the reading is
			// unavailable. The ID given here is also the key the sensor callback uses to find the
			// label.
			AddLabel(CWKLNG.NOWKT("IDL_CAN_IGNITION"), BelowPreviousElement, Size_WrapContent, DeviceHardware.GetIgnitionState().ToString(), NullWkEventHandler);
			AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
			// The CAN label stays empty until the first frame arrives.
			AddLabel(CWKLNG.NOWKT("IDL_CAN_ID"), BelowPreviousElement, Size_WrapContent, string.Empty, NullWkEventHandler);

			ResumePageLayout(RootElement);

			// Both labels that the callbacks look up by ID exist before either listener is added.
			WkScheduler<IWkCANData>.Instance.AddListener(CANListener);
			WkScheduler<IWkAutomotiveGenSensorData>.Instance.AddListener(SensorListener);
		}

		//---------------------------------------------------------------------------
		public override void OnCancel(Object sender, EventArgs args)
		{
			// Going back returns to the parent with refresh set to true.
			this.ReturnToParent(true);
		}

		//---------------------------------------------------------------------------
		private void CANListener(IWkCANData aCANData)
		{
			// A null frame is ignored, and the label keeps its previous text.
			if(aCANData == null)
				return;

			Interfaces.IWkGrafikElement aGrafikElement = GetElement(CWKLNG.NOWKT("IDL_CAN_ID"));

			// Only the first len bytes are shown as hex, so data left from an earlier, longer
			// frame is not displayed.
			int len = aCANData.GetCanData(CanData);
			String strCANData = JalreRio.WkUtil.BytesToHex(CanData, len);
			// The text is built one value per line: counter, frame ID, payload hex, wheel speed,
			// odometer in meters, the consumption value halved, and fuel level. The statistics
			// come last, joined with ";". The frame ID is padded to eight lowercase hex digits, so
			// 0x1A5 shows as "000001a5".
			String strMSG = CWKLNG.WKT_(79964) + CWKLNG.NOWKT(": ") + aCANData.CanCount.ToString() + CWKLNG.NOWKT("\n") + 
							CWKLNG.WKT_(79965)+ CWKLNG.NOWKT(": ") + String.Format(CWKLNG.NOWKT("{0:x8}"), aCANData.FrameId) + CWKLNG.NOWKT("\n") + 
							CWKLNG.WKT_(79966)+ CWKLNG.NOWKT(":\n ") + strCANData + CWKLNG.NOWKT("\n") +
							CWKLNG.WKT_(16394) + CWKLNG.NOWKT(": ") + aCANData.GetReifenGeschwindigkeit().ToString() + CWKLNG.NOWKT("\n") +
							CWKLNG.WKT_(16982) + CWKLNG.NOWKT(": ") + aCANData.GetKilometerstandInMeter().ToString() + CWKLNG.NOWKT("\n") +
							CWKLNG.WKT_(13870) + CWKLNG.NOWKT(": ") + (aCANData.GetVerbrauch2() / 2).ToString() + CWKLNG.NOWKT("\n") +
							CWKLNG.WKT_(79967) + CWKLNG.NOWKT(": ") + aCANData.GetFuelLevel().ToString() + CWKLNG.NOWKT("\n") +
							JalreRio.WkUtil.ToString(aCANData.GetStatistics(), CWKLNG.NOWKT(";"));
							
			// The label's whole text is replaced on each frame.
			m_GrafikAdapter.UpdateText(aGrafikElement, strMSG);
		}

		//---------------------------------------------------------------------------
		private void SensorListener(IWkAutomotiveGenSensorData aSensorData)
		{
			// The sensor data itself is never read; each sensor event only triggers a new ignition
			// query.
			Interfaces.IWkGrafikElement aGrafikElement = GetElement(CWKLNG.NOWKT("IDL_CAN_IGNITION"));

			// Shows -1 when ignition support is switched off in the INI, the device module is
			// missing or disabled, or the query fails.
			m_GrafikAdapter.UpdateText(aGrafikElement, DeviceHardware.GetIgnitionState().ToString() ?? "");
		}
	}

	#endregion dlg CANMonitor


	//--------------------------------------------------------------------------------------------------------------------------------------
	#region class DeviceHardware
	public class DeviceHardware
	{
		//---------------------------------------------------------------------------
		private class CHasSetText : JalreRio.IWkHasSetText
		{
			/// <summary>
			/// This is the element that SetText writes into through the graphics adapter.
			/// </summary>
			Interfaces.IWkGrafikElement m_outp;
			Interfaces.IWkGrafik m_GrafikAdapter;
			//---------------------------------------------------------------------------
			public CHasSetText(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkGrafikElement outp)
			{
				m_outp = outp;
				m_GrafikAdapter = grafikAdapter;
			}

			//---------------------------------------------------------------------------
			public void SetText(String text)
			{
				// A null text is ignored, and the element keeps its current content.
				if(text == null)
					return;

				m_GrafikAdapter.UpdateText(m_outp, text);
			}
		}

		//---------------------------------------------------------------------------
		public static bool HasCAN()
		{
			// HasCAN returns true only when the adapter exists and the DeviceIO module is found
			// and enabled. Unlike GetIgnitionState, it does not read the INI switch.
			if(MobileMain.GetOsAdapter() == null)
				return false;

			IWkModuleBase pWkDevice = MobileMain.GetOsAdapter().GetDeviceSpecificModul(CWKLNG.NOWKT("DeviceIO"));
			if(pWkDevice == null)
				return false;

			if(!pWkDevice.Enabled)
				return false;

			return true;
		}

		//---------------------------------------------------------------------------
		public static int GetIgnitionState()
		{
			// The result stays -1 unless every check passes and the module returns a value.
			int res = -1;

			if(MobileMain.GetOsAdapter() == null)
				return res;

			// Ignition reading is off unless the INI value differs from "0", which is the default
			// when the entry is missing.
			if(WkSessionData.Instance.INI_System.GetString(CWKLNG.NOWKT("Ignition"), CWKLNG.NOWKT("Ignition"), CWKLNG.NOWKT("0")) == CWKLNG.NOWKT("0"))
				return res;

			IWkModuleBase pWkDevice = MobileMain.GetOsAdapter().GetDeviceSpecificModul(CWKLNG.NOWKT("DeviceIO"));
			if(pWkDevice == null)
				return res;

			if(!pWkDevice.Enabled)
				return res;

			try
			{
				// Any exception, including a failed cast, leaves the result at -1.
				Object obj = pWkDevice.InvokeFunction(CWKLNG.NOWKT("GetIgnitionState"), null);
				// A null result from the module keeps -1.
				if(obj != null)
					res = (int)obj;
			}
			catch { }

			return res;
		}

		//---------------------------------------------------------------------------
		public static int PowerDown()
		{
			// The return codes are: 1 when the module answers with its OK string, -1 for no
			// adapter, -2 for no module, -3 for a disabled module, -4 for a null answer, and -5
			// when the call throws. Any other answer string is thrown as a WkException, so callers
			// must handle both the codes and the exception.
			if(MobileMain.GetOsAdapter() == null)
				return -1;

			IWkModuleBase pWkDevice = MobileMain.GetOsAdapter().GetDeviceSpecificModul(CWKLNG.NOWKT("DeviceIO"));
			if(pWkDevice == null)
				return -2;

			if(!pWkDevice.Enabled)
				return -3;

			object[] args = new object[1];
			// The device function receives 0 as its only argument.
			args[0] = 0;
			String strResult = null;
			try
			{
				// The cast sits inside the try block, so a non-string answer also yields -5.
				strResult = (String)pWkDevice.InvokeFunction(CWKLNG.NOWKT("PowerDown"), args);
			}
			catch
			{
				return -5;
			}

			if(strResult != null)
			{
				// The answer is compared with the module's own OK value, not with a fixed string.
				if(strResult.Equals(pWkDevice.OK))
					return 1;
				else
					throw new JalreRio.WkException(strResult);
			}

			return -4;
		}

		//---------------------------------------------------------------------------
		public static int EnableIgnition(bool enable)
		{
			// This uses the same checks and return codes as PowerDown. The flag is passed boxed as
			// the only argument.
			if(MobileMain.GetOsAdapter() == null)
				return -1;

			IWkModuleBase pWkDevice = MobileMain.GetOsAdapter().GetDeviceSpecificModul(CWKLNG.NOWKT("DeviceIO"));
			if(pWkDevice == null)
				return -2;

			if(!pWkDevice.Enabled)
				return -3;

			object[] args = new object[1];
			// The bool is boxed into the argument array; the module receives an object.
			args[0] = enable;
			String strResult = null;
			try
			{
				strResult = (String)pWkDevice.InvokeFunction(CWKLNG.NOWKT("EnableIgnition"), args);
			}
			catch
			{
				return -5;
			}

			if(strResult != null)
			{
				if(strResult.Equals(pWkDevice.OK))
					return 1;
				else
					throw new JalreRio.WkException(strResult);
			}

			return -4;
		}

		//---------------------------------------------------------------------------
		public static int IgnitionSuspendTime(int timeInSec)
		{
			// This uses the same checks and return codes as PowerDown. The seconds value is passed
			// unchanged as the only argument.
			if(MobileMain.GetOsAdapter() == null)
				return -1;

			IWkModuleBase pWkDevice = MobileMain.GetOsAdapter().GetDeviceSpecificModul(CWKLNG.NOWKT("DeviceIO"));
			if(pWkDevice == null)
				return -2;

			if(!pWkDevice.Enabled)
				return -3;

			object[] args = new object[1];
			args[0] = timeInSec;
			String strResult = null;
			try
			{
				strResult = (String)pWkDevice.InvokeFunction(CWKLNG.NOWKT("IgnitionSuspendTime"), args);
			}
			catch
			{
				return -5;
			}

			if(strResult != null)
			{
				if(strResult.Equals(pWkDevice.OK))
					return 1;
				else
					throw new JalreRio.WkException(strResult);
			}

			return -4;
		}

		//---------------------------------------------------------------------------
		public static int SetDelayedPorwerDownTime(int delayedPowerDownTime)
		{
			// This uses the same checks and return codes as PowerDown. The delay value is passed
			// unchanged as the only argument.
			if(MobileMain.GetOsAdapter() == null)
				return -1;

			IWkModuleBase pWkDevice = MobileMain.GetOsAdapter().GetDeviceSpecificModul(CWKLNG.NOWKT("DeviceIO"));
			if(pWkDevice == null)
				return -2;

			if(!pWkDevice.Enabled)
				return -3;

			object[] args = new object[1];
			args[0] = delayedPowerDownTime;
			String strResult = null;
			try
			{
				strResult = (String)pWkDevice.InvokeFunction(CWKLNG.NOWKT("SetDelayedPorwerDownTime"), args);
			}
			catch
			{
				return -5;
			}

			if(strResult != null)
			{
				if(strResult.Equals(pWkDevice.OK))
					return 1;
				else
					throw new JalreRio.WkException(strResult);
			}

			return -4;
		}
	}
	#endregion class DeviceHardware

	//--------------------------------------------------------------------------------------------------------------------------------------
	#region struct CHECK_DATA
	public class CHECK_DATA
	{
		/// <summary>
		/// The fields are not initialised here, so new instances hold 0, false and null. Code
		/// reading the string fields must allow for null rather than "".
		/// </summary>
		public int iPos;
		public String strCheckListeName;
		public int iCheckID;
		public String strCheckName;
		public String strCheckBeschreibung;
		public int iDatentyp;
		public int iDatenlaenge;
		public String strGruppenName;
		public int iReihenfolge;
		public int iDependencyCheckID;
		public String strDependencyCheckValue;
		public bool bKennzMussfeld;
		public String strEingabe;
		public int iBestaetigungJA_NEIN;
		public int iSelectedItemPosition;
		public JalreRio.COleDateTime odtDatumZeit;
		public bool bEnabled;
		public bool bErledigt;
	}
	#endregion struct CHECK_DATA

	//--------------------------------------------------------------------------------------------------------------------------------------
	#region struct CHECK_SATZARTEN
	public class CHECK_SATZARTEN
	{
		/// <summary>
		/// This is a plain holder with no defaults set, so strDaten starts as null.
		/// </summary>
		public int iSatzart;
		public int iCheckID;
		public String strDaten;
	}
	#endregion struct CHECK_SATZARTEN
}
