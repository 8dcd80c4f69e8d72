/*
 * Declares add and remove speaker operation values and a speaker panel event handler delegate.
 */
namespace PrisaVan.SermonTracker
{
    public enum SpeakerOperationType
    {
        Add = 0,
        Remove = 1
    }

    public delegate void SpeakerPanelEventHandler(object sender, SpeakerOperationEventArgs e);
}
