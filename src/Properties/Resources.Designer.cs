namespace PrisaVan.SermonTracker.Properties
{
    using System.Resources;

    /// <summary>
    /// Typed access to the strings in Resources.resx; the book names are read by name through
    /// ResourceManager.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("PrisaVan.SermonTracker.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static string NoTitle
        {
            get { return ResourceManager.GetString("NoTitle"); }
        }

        internal static string DeleteText
        {
            get { return ResourceManager.GetString("DeleteText"); }
        }

        internal static string DeleteCaption
        {
            get { return ResourceManager.GetString("DeleteCaption"); }
        }

        internal static string SaveText
        {
            get { return ResourceManager.GetString("SaveText"); }
        }

        internal static string SaveCaption
        {
            get { return ResourceManager.GetString("SaveCaption"); }
        }

        internal static string SpeakerDialogCaption
        {
            get { return ResourceManager.GetString("SpeakerDialogCaption"); }
        }

        internal static string ScriptureBuilderCaption
        {
            get { return ResourceManager.GetString("ScriptureBuilderCaption"); }
        }

        internal static string SpeakerAddCaption
        {
            get { return ResourceManager.GetString("SpeakerAddCaption"); }
        }

        internal static string SpeakerRemoveCaption
        {
            get { return ResourceManager.GetString("SpeakerRemoveCaption"); }
        }

        internal static string AppNameVersion
        {
            get { return ResourceManager.GetString("AppNameVersion"); }
        }

        internal static string CompanyDescription
        {
            get { return ResourceManager.GetString("CompanyDescription"); }
        }

        internal static string EnterCodeText
        {
            get { return ResourceManager.GetString("EnterCodeText"); }
        }

        internal static string ExpirationText
        {
            get { return ResourceManager.GetString("ExpirationText"); }
        }

        internal static string InvalidCodeText
        {
            get { return ResourceManager.GetString("InvalidCodeText"); }
        }

        internal static string ErrorCaption
        {
            get { return ResourceManager.GetString("ErrorCaption"); }
        }
    }
}
