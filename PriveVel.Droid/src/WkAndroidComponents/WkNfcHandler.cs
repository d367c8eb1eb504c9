/*
 * Reads NFC tags that reach the app as Android intents and exposes the outcome as a scan result.
 * Init stores a callback and registers the single shared instance with the activity. Each tag
 * intent then goes through HandleIntent, which shortens the tag's technology names, picks one
 * technology by a fixed priority, connects, and calls a reader that fills NfcId, NfcRawData and
 * Success. Failures set ErrorMsg, some of them also show a toast, and none of them invoke the
 * callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Nfc;
using Android.Nfc.Tech;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using CommonUtilities;
using Interfaces;
using JalreRio;
using PriveVel.Droid;

namespace WkAndroidComponents
{
	public class WkNfcHandler : IWkAndroidIntentHandler, IWkNfcAdapter, IWkScanResult
	{
		public static readonly string TechMifareUltralight	= CWKLNG.NOWKT("MifareUltralight");
		public static readonly string TechMifareClassic		= CWKLNG.NOWKT("MifareClassic");
		public static readonly string TechNfcA				= CWKLNG.NOWKT("NfcA");
		public static readonly string TechNdefFormatable	= CWKLNG.NOWKT("NdefFormatable");
		public static readonly string TechIsoDep				= CWKLNG.NOWKT("IsoDep");
		/// <summary>
		/// Set by Init and invoked only at the end of HandleIntent when ErrorMsg is still empty.
		/// </summary>
		private System.EventHandler m_NfcEventHandler = null;

		/// <summary>
		/// False both when the activity reports no adapter and when the lookup throws.
		/// </summary>
		public bool IsEnabled { 
			get {
				try
				{
					NfcAdapter nfcAdapter = PriveVel.Droid.WkActivity.Instance.GetNfcAdapter();
					if (nfcAdapter == null)
						return false;
					return nfcAdapter.IsEnabled;
				} catch {
					return false;
				}
			} 
		}

		public bool IsAvailable {
			get {
				try
				{
					return PriveVel.Droid.WkActivity.Instance.GetNfcAdapter() != null;
				} catch {
					return false;
				}
			}
		}

		public string Barcode { get; private set; }

		public string DecodedData { get; private set; }

		public string DecodedLabelType { get; private set; }

		public int ScannerType => WkScannerTypes.NFC;

		public int RequestCode => -1;


		/// <summary>
		/// The constructor is private, so every caller shares this one lazily created instance and
		/// therefore the same result properties.
		/// </summary>
		private static readonly Lazy<WkNfcHandler> lazyInstance = new Lazy<WkNfcHandler>(() => new WkNfcHandler());
		public static WkNfcHandler Instance => lazyInstance.Value;

		private WkNfcHandler()
		{
		}

		// Methoden erforderlich durch IWkScanResult


		/// <summary>
		/// Setzt den Resultatswert.
		/// </summary>
		/// <param name="strBarcode">Barcode</param>
		/// <param name="strDecodedData">Decodiertes Datum</param>
		/// <param name="strDecodedLabelType">Symbologie</param>
		public void SetResult(string strBarcode, string strDecodedData, string strDecodedLabelType)
		{
			Barcode = strBarcode;
			DecodedData = strDecodedData;
			// An empty or null label type falls back to "NFC" so a result always carries a
			// symbology.
			if (String.IsNullOrEmpty(strDecodedLabelType))
				DecodedLabelType = CWKLNG.NOWKT("NFC");
			else
				DecodedLabelType = strDecodedLabelType;
		}

		// Ende Methoden erforderlich durch IWkScanResult


		/// <summary>
		/// Initialisiert den Scanner
		/// </summary>
		/// <param name="hnd">Eventhandler der aufgerufen werden soll nach einem Scan</param>
		/// <returns>Erfolgsmeldung oder Fehlermeldung</returns>
		public string Init(System.EventHandler hnd)
		{
			// The handler is stored before registering, and the returned text is whatever the
			// activity reports for that registration.
			m_NfcEventHandler = hnd;
			return PriveVel.Droid.WkActivity.Instance.SetNfcHandler(this);
		}

		/// <summary>
		/// Initialisiert den Scanner nach einem App.OnResume()
		/// </summary>
		public void ResetServiceNFC()
		{
			PriveVel.Droid.WkActivity.Instance.ResetServiceNFC();
		}

		public string ErrorMsg { get; private set; }
		public bool Success { get; private set; }

		/// <summary>
		/// These hold the state of the last handled tag; NfcRawData, TechList and CurrentTech are
		/// reset at the start of each HandleIntent.
		/// </summary>
		public byte[] NfcRawData { get; private set; } = null;
		public byte[] NfcId { get; private set; } = null;
		public string[] TechList { get; private set; } = null;
		public string CurrentTech { get; private set; }

		public void HandleIntent(Intent intent)
		{
			// Reset last values
			NfcRawData = null;
			TechList = null;
			ErrorMsg = String.Empty;
			Success = false;
			CurrentTech = null;
			// Used as a set of short technology names for the priority lookup below; Hashtable.Add
			// throws on a duplicate name, which the outer catch turns into an error.
			Hashtable htTech = new Hashtable();

			WkLogger log = WkEnvironment.Instance.Logger;
			if (log != null)
				log.log(CWKLNG.NOWKT("* NFC intent=")+ intent?.ToString());

			int i;
			int n;
			Tag tag;
			BasicTagTechnology tagTechnology = null;
			try
			{
				tag = (Tag)intent.GetParcelableExtra(NfcAdapter.ExtraTag);
				if (tag == null) {
					ErrorMsg = CWKLNG.NOWKT("Error NFC TAG is NULL");
					if (log != null)
						log.log(CWKLNG.NOWKT("* NFC Error TAG is NULL"));
					return;
				} 

				NfcId = tag.GetId();
				if (log != null)
					log.log(CWKLNG.NOWKT("* NFC NfcId="+NfcId?.ToString()));

				string[] techList = tag.GetTechList();
				if (techList != null && techList.Length > 0)
				{
					TechList = new string[techList.Length];
					for (i = 0; i < techList.Length; i++)
					{
						string techFull = techList[i];
						// Strips the package prefix: for "android.nfc.tech.NfcA" the last dot is
						// at index 16, so the name is taken from index 17, giving "NfcA".
						n = techFull.LastIndexOf('.');
						if (n >= 0)
							TechList[i] = StringUtils.Substring(techFull, n+1);
						else
							TechList[i] = techFull;
						htTech.Add(TechList[i], "");  // Add all technologies to HashTable
					}

					// Select current technology in proper order
					if (htTech.ContainsKey(TechMifareUltralight)) {
						CurrentTech = TechMifareUltralight;
						tagTechnology = MifareUltralight.Get(tag);
					} else if (htTech.ContainsKey(TechMifareClassic)){
						CurrentTech = TechMifareClassic;
						tagTechnology = MifareClassic.Get(tag);
					} else if (htTech.ContainsKey(TechNfcA)){
						CurrentTech = TechNfcA;
						tagTechnology = NfcA.Get(tag);
					} else if (htTech.ContainsKey(TechNdefFormatable)){
						CurrentTech = TechNdefFormatable;
						tagTechnology = NdefFormatable.Get(tag);
					} else if (htTech.ContainsKey(TechIsoDep)){
						CurrentTech = TechIsoDep;
						tagTechnology = IsoDep.Get(tag);
					} else {
						// If not found select the first of them
						try 
						{
							// Hashtable key order is unspecified, so "first" is arbitrary;
							// tagTechnology stays null here, which makes the check below report
							// this technology as unsupported.
							IEnumerator techKeys = htTech.Keys.GetEnumerator();
							if (techKeys.MoveNext())
								CurrentTech = WkUtil.ToString(techKeys.Current);
						} catch
						{ }
					}
					if (log != null)
						log.log(CWKLNG.NOWKT("* NFC Tech="+CurrentTech));
				} else
				{
					if (log != null)
						log.log(CWKLNG.NOWKT("* NFC techlist is empty"));
				}

				// Reached with an empty tech list or when the fallback found no key.
				if (string.IsNullOrEmpty(CurrentTech)) {
					ErrorMsg = LNG.DE(CWKLNG.WKT_(96500));
					if (log != null)
						log.log(CWKLNG.NOWKT("* NFC ")+ErrorMsg);
					return;
				}
				if (tagTechnology == null) {
					ErrorMsg = LNG.DE(CWKLNG.WKT_(96501), CurrentTech);
					if (log != null)
						log.log(CWKLNG.NOWKT("* NFC ")+ErrorMsg);
					return;
				}
				// A tag moved out of range usually makes Connect throw, which lands in the catch
				// below rather than in the IsConnected check.
				tagTechnology.Connect();
				if (!tagTechnology.IsConnected) {
					ErrorMsg = LNG.DE(CWKLNG.WKT_(72894), CurrentTech);
					if (log != null)
						log.log(CWKLNG.NOWKT("* NFC ")+ErrorMsg);
					return;
				}

				// Read tag

				if (CurrentTech == TechMifareUltralight)
				{
					if (log != null)
						log.log(CWKLNG.NOWKT("* NFC ReadMifareUltralight"));
					ReadMifareUltralight(tagTechnology);
				}
				else if (CurrentTech == TechMifareClassic)
				{
					if (log != null)
						log.log(CWKLNG.NOWKT("* NFC ReadMifareClassic"));
					ReadMifareClassic(tagTechnology);
				}
				else if (CurrentTech == TechNfcA)
				{
					if (log != null)
						log.log(CWKLNG.NOWKT("* NFC ReadNfcA"));
					ReadNfcA(tagTechnology);
				}
				else if (CurrentTech == TechNdefFormatable)
				{
					if (log != null)
						log.log(CWKLNG.NOWKT("* NFC ReadNdefFormatable"));
					ReadNdefFormatable(tagTechnology);
				}
				else if (CurrentTech == TechIsoDep)
				{
					if (log != null)
						log.log(CWKLNG.NOWKT("* NFC ReadIsoDep"));
					ReadIsoDep(tagTechnology);
				}
				else
				{
					ErrorMsg = LNG.DE(CWKLNG.WKT_(95135), CurrentTech);
					if (log != null)
						log.log(CWKLNG.NOWKT("* NFC ")+ErrorMsg);
				}
			}
			catch (Exception exc)
			{
				// Keeps the chosen technology in the message so a failed read can be told apart
				// from a failed connect.
				ErrorMsg = CWKLNG.NOWKT("Error Tech: ")+CurrentTech + CWKLNG.NOWKT(" -- ") + exc.Message;
				if (log != null)
					log.log(CWKLNG.NOWKT("* NFC ")+exc.ToString());
			}
			finally
			{
				// Runs on the early returns above too, so a connected tag is always closed before
				// HandleIntent exits.
				if (tagTechnology != null)
				{
					tagTechnology.Close();
				}
			}

			// Only reached when the try block ends without returning; after the early returns
			// neither the toast nor the handler runs. NdefFormatable and IsoDep leave ErrorMsg
			// empty and Success false, yet still reach the handler.
			if (!String.IsNullOrEmpty(ErrorMsg))
			{
				Toast.MakeText(WkActivity.Instance,CWKLNG.NOWKT("NFC: ")+ErrorMsg , ToastLength.Short).Show();
			}
            else
            {
				m_NfcEventHandler?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Appends each ReadPages result to the buffer, stopping at a null or empty read or after
		/// 16 calls.
		/// </summary>
		private void ReadMifareUltralight(BasicTagTechnology tagTechnology)
		{
			int iPage = 0;
			byte[] pageData;
			ArrayList cardData = new ArrayList(255);

			NfcId = ((MifareUltralight)tagTechnology).Tag.GetId();
			while((pageData = ((MifareUltralight)tagTechnology).ReadPages(iPage)) is byte[] && pageData.Length>0)
			{
				iPage++;
				cardData.AddRange(pageData);
				if (iPage >= 16) break;
			}
			// ToArray with typeof(byte) unboxes the ArrayList items into a plain byte array.
			NfcRawData = (byte[])cardData.ToArray(typeof(byte));
			Success = true;
		}


		/// <summary>
		/// Authenticates each of the first 16 sectors with the default key A and reads the 4 blocks
		/// of each sector that passes; sectors that fail are skipped silently.
		/// </summary>
		private void ReadMifareClassic(BasicTagTechnology tagTechnology)
		{
			// KeyDefault is a list, so it is copied into an array for AuthenticateSectorWithKeyA.
			byte[] keyA = new byte[MifareClassic.KeyDefault.Count];
			MifareClassic.KeyDefault.CopyTo(keyA,0);
			MifareClassic sector;
			int iSectors = 16;
			int iBlocks = 4;
			int iBlock;
			byte[] blockData;
			// Capacity 16 × 16 × 4 = 1024 matches 16 sectors of 4 blocks of 16 bytes.
			ArrayList cardData = new ArrayList(iSectors * 16 * iBlocks);

			sector = (MifareClassic)tagTechnology;
			NfcId = ((MifareClassic)tagTechnology).Tag.GetId();
			for (int iSector = 0; iSector < iSectors; iSector++)
			{
				if (sector.AuthenticateSectorWithKeyA(iSector, keyA))
				{
					// Block numbers are absolute: sector 3 reads blocks 12 to 15.
					iBlock = iSector * iBlocks;
					for (int iBlockOffset = 0; iBlockOffset < iBlocks; iBlockOffset++)
					{
						blockData = sector.ReadBlock(iBlock++);
						if (blockData != null)
							cardData.AddRange(blockData);
					}
				}
			}
			// The length is 64 bytes per authenticated sector, so a tag with only sector 0
			// readable yields 64 bytes.
			NfcRawData = (byte[])cardData.ToArray(typeof(byte));
			Success = true;
		}


		/// <summary>
		/// NfcRawData ends up holding the ATQA bytes returned by GetAtqa rather than memory
		/// contents.
		/// </summary>
		private void ReadNfcA(BasicTagTechnology tagTechnology)
		{
			NfcA sector = (NfcA)tagTechnology;
			int iSectors = 16;
			byte[] sectorData;
			ArrayList cardData = new ArrayList(255);

			int answerToReset = -1;
			while((sectorData = sector.GetAtqa()) is byte[] && sectorData.Length>0)
			{
				if (iSectors == 0)
				{
					answerToReset = sectorData[0];
				}
				iSectors++;
				cardData.AddRange(sectorData);
				if (iSectors >= 16) break;
			}
			NfcRawData = (byte[])cardData.ToArray(typeof(byte));
			Success = true;
		}


		/// <summary>
		/// Only NfcId is filled for this technology; Success stays false and NfcRawData stays null.
		/// </summary>
		private void ReadNdefFormatable(BasicTagTechnology tagTechnology)
		{
			WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("* NFC ReadNdefFormatable: Nur NfcID verfügbar"));
		}

		private void ReadIsoDep(BasicTagTechnology tagTechnology)
		{
			WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("* NFC ReadIsoDep: Nur NfcID verfügbar"));
		}

		private string ReadMifareClassicInfo(BasicTagTechnology tagTechnology)
		{ 
			// specific info class
			MifareClassic mfc = (MifareClassic)tagTechnology;
			string sMfcInfo = CWKLNG.NOWKT("--- MifareClassic tag ---\n");
			switch (mfc.Type)
			{
				case MifareClassicType.Unknown: sMfcInfo += CWKLNG.NOWKT("MifareClassic.TYPE_UNKNOWN\n"); break;
				case MifareClassicType.Classic: sMfcInfo += CWKLNG.NOWKT("MifareClassic.TYPE_CLASSIC\n"); break;
				case MifareClassicType.Plus: sMfcInfo += CWKLNG.NOWKT("MifareClassic.TYPE_PLUS\n"); break;
				case MifareClassicType.Pro: sMfcInfo += CWKLNG.NOWKT("MifareClassic.TYPE_PRO\n"); break;
				default: sMfcInfo += CWKLNG.NOWKT("unknown...!\n"); break;
			}
			switch (mfc.Size)
			{
				case MifareClassic.SizeMini: sMfcInfo += CWKLNG.NOWKT("MifareClassic.SIZE_MINI\n"); break;
				case MifareClassic.Size1k: sMfcInfo += CWKLNG.NOWKT("MifareClassic.SIZE_1K\n"); break;
				case MifareClassic.Size2k: sMfcInfo += CWKLNG.NOWKT("MifareClassic.SIZE_2K\n"); break;
				case MifareClassic.Size4k: sMfcInfo += CWKLNG.NOWKT("MifareClassic.SIZE_4K\n"); break;
				default: sMfcInfo += CWKLNG.NOWKT("unknown size...!\n"); break;
			}
			int iMfcCount = 0;
			iMfcCount = mfc.BlockCount;
			sMfcInfo += CWKLNG.NOWKT("BlockCount \t= ") + iMfcCount + CWKLNG.NOWKT("\n");
			iMfcCount = mfc.SectorCount;
			sMfcInfo += CWKLNG.NOWKT("SectorCount \t= ") + iMfcCount + CWKLNG.NOWKT("\n");

			return sMfcInfo;
		}

	}
}
