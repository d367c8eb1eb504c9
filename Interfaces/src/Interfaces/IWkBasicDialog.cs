/*
 * Basic dialog contract exposing its layout object, graphics adapter and orientation flags;
 * InstanceIsInvalid lets callers check an instance before use.
 */
namespace Interfaces
{
	public interface IWkBasicDialog
	{
		object GrafikLayout { get; }

		void ResumePageLayout();

		IWkGrafik m_GrafikAdapter { get ; }

		bool InstanceIsInvalid { get; }

		void Dispose();

		void BringToFront();

        bool ThisIsAPortraitDialog
        {
            get;
        }
        bool ThisIsALandscapeDialog
        {
            get;
        }

        bool ThisDialogDisplayReverse
        { get; }
             
	}
}
