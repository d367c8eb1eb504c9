using System;
using BusinessLogik;
using Interfaces;
using Tests.BusinessLogik;
using UITests;
using Xunit;
using static UITests.Screens;

namespace MessagesTests
{
	/// <summary>Job 12, messages: text messages from the office (record 300) in the inbox (CPostEingang).</summary>
	[Collection("Forms UI")]
	public class InboxTests : IClassFixture<PrabordDBFixture>, IDisposable
	{
		PageBase.CMDEPage m_Host;

		IWkBasicDialog Host(IWkGrafik adapter) => m_Host = CTextEingabe.ShowDialog(adapter, null, "", "", 1);

		public void Dispose()
		{
			// the inbox rebuilt by the tap
			if (PageBase.WkBasicDialog.CurrentPage is CPostEingang inbox)
				FormsTestPlatform.OnUiThread(() => inbox.Dispose());
			if (m_Host != null)
				FormsTestPlatform.OnUiThread(() => m_Host.Dispose());
		}

		/// <summary>
		/// Two messages from the office (0 device, 1 the message's id, 2 the text) are two rows;
		/// a tap on one marks it read and sends its read receipt (record 310) with its id.
		/// </summary>
		[Fact]
		public void EachOfficeMessageIsItsOwnRowAndItsReceiptNamesIt()
		{
			var adapter = Session();
			long id = 4700000 + Environment.TickCount % 99999;
			PrabordDB.Instance.m_Nachrichtenverarbeitung.NachrichtVerarbeiten(300, "BC4711\t" + id + "\tRampe 3", '\t');
			PrabordDB.Instance.m_Nachrichtenverarbeitung.NachrichtVerarbeiten(300, "BC4711\t" + (id + 1) + "\tLadung pruefen", '\t');
			CPostEingang page = null;
			FormsTestPlatform.OnUiThread(() => page = CPostEingang.ShowDialog(adapter, Host(adapter), false, false));

			Assert.True(page.ExistsElement("PEID_" + (id + 1)));
			var row = (PriveVel.WkChooser)page.GetElement("PEID_" + id);
			FormsTestPlatform.OnUiThread(() => row.ShortPressCommand.Execute(null));

			Assert.True(TourenUtils.NachrichtIstGelesen(id));
			Assert.False(TourenUtils.NachrichtIstGelesen(id + 1));
			Assert.Equal(1, Records("310\t%\t" + id.ToString("D20") + "\t%"));
		}
	}
}
