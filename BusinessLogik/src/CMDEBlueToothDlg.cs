/*
 * Bluetooth device dialog whose refresh pings every entry of the shared available-device table
 * while a wait cursor is shown, then rebuilds itself. The work sits in the handler passed to the
 * wait cursor. After the pings and a fixed pause, it stops the cursor and removes this dialog's
 * scheduler listeners. It then builds a replacement dialog on the UI thread with the same parent,
 * adapters, headline and selection handler, and finally disposes this one.
 */
using System.Collections;
using Interfaces;
using PageBase;
using System;
 
using JalreRio;

namespace BusinessLogik
{
    public class CMDEBlueToothDlg : CBlueToothDlg
	{
        public static CMDEBlueToothDlg ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, IWkOs osAdapter, string msg, EventHandler onSelectBtDevice)
        {
            return new CMDEBlueToothDlg(grafikAdapter, parent, osAdapter, msg, onSelectBtDevice);
        }

        public CMDEBlueToothDlg(IWkGrafik grafikAdapter, IWkBasicDialog parent, IWkOs osAdapter, string msg, EventHandler onSelectBtDevice)
            : base(grafikAdapter, parent, osAdapter, msg, onSelectBtDevice)
        {}



        public override void RefreshDialog()
        {
            IWkWaitCursor cur = m_OsAdapter.WaitCursor();
            cur.Start(LNG.DE(CWKLNG.WKT_(77925)) + CWKLNG.NOWKT(" ..."), 30, new EventHandler((s, r) =>
            {
                foreach (DictionaryEntry dictionaryEntry in CBlueToothDlg.m_AvailableBTdev)
                    ((IWkIsPingable)dictionaryEntry.Value).Ping();

                // Blocks for 4500 ms between the pings and the rebuild.
                WkUtil.Sleep(4500);
                cur.Cancel();
                SchedulerContainer.Instance.RemoveAllListeners(this); // we need this so the add-listener does not add to twice

                m_GrafikAdapter.RunOnUiThreadSync(() => {
                    // The new instance is not stored; it is created before this dialog is disposed
                    // on the next line.
                    new CMDEBlueToothDlg(m_Parent.m_GrafikAdapter, m_Parent, m_OsAdapter, m_headline, CBlueToothDlg.m_OnSelectBTdevice);
                });
                this.Dispose();
            }));
        }
    }
}
