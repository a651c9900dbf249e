/*
 * Holds the shared message names, startup and application argument keys, restart-information keys,
 * document-window-list settings and shutdown priority levels used across the framework. Every
 * member is a compile-time constant, and the class cannot be instantiated, so the constants are
 * read only through the type name. The class is internal, so only code in the same assembly can
 * refer to these names.
 */
namespace Callalor.DDP.Constants 
{
    /// <summary>
    /// Summary description for DDPConstants.
    /// </summary>
    internal class DDPConstants
    {
        /// <summary>
        /// These three values are message names rather than argument keys. Senders and receivers
        /// must use the same constant for a message to match.
        /// </summary>
        public const string ActivateApplicationMessage              = "ACTIVATE_APPLICATION";
        public const string DeActivateApplicationMessage            = "DEACTIVATE_APPLICATION";
        public const string HandledMessage                          = "MESSAGE_HANDLED";
        /// <summary>
        /// The Arg_ group is separate from the Args_ group below. Arg_LoadingSequence and
        /// Args_LoadingSequence hold the identical string "LoadingSequence", so either constant
        /// names the same entry.
        /// </summary>
        public const string Arg_CreateStartAssembly                 = "CreateStartAssembly";
        public const string Arg_DeleteResourcesCacheFile            = "DeleteResourcesCacheFile";
        public const string Arg_InitRemotePanelUpdate               = "initRemotePanelUpdaterAtOnce";
        public const string Arg_LoadingSequence                     = "LoadingSequence";
        public const string Arg_NoSplashScreenInfo                  = "NoSplashScreenInfo";
        public const string Arg_StartWithoutGlobalHooks             = "startWithoutGlobalHooks";
        public const string Arg_StartWithoutSplash                  = "startWithoutSplashScreen";
        public const string Arg_Tickcount                           = "tickcount";
        public const string Arg_UseExternalSplashImage              = "externalSplashImage";
        public const string Arg_HideDesktopIcons                    = "hideDesktopIcons";
        public const string Arg_UseCustomizedMaximizedState         = "useCustomizedMaximizedState";
        public const string Arg_MinimizeAllBeforePanelsVisibilityChanged = "minimizeAllBeforePanelsVisibilityChanged";
        
        //Application Argument Names
        public const string Args_AskOnClose                         = "askonclose";
        /// <summary>
        /// Keys mix casing, for example "Culture", "configxml" and "configName". A case-sensitive
        /// lookup only matches these exact spellings, so changing the case of a value changes which
        /// entries match.
        /// </summary>
        public const string Args_ConfigXml                          = "configxml";
        public const string Args_Culture                            = "Culture";
        public const string Args_DefaultMDIWindowStyle              = "defaultmdiwindowstyle";
        public const string Args_Height                             = "height";
        public const string Args_Left                               = "left";
        public const string Args_LoadingSequence                    = "LoadingSequence";
        public const string Args_SelectActiveProject                = "SelectActiveProject";
        public const string Args_StartWithoutActiveProject          = "StartWithoutActiveProject";
        public const string Args_TitlebarFirstPartOfText            = "titlebarfirstpartoftext";
        public const string Args_TitlebarText                       = "titlebartext";
        public const string Args_Top                                = "top";
        public const string Args_Width                              = "width";
        public const string Args_WindowState                        = "windowstate";
        public const string Args_WindowStyle                        = "windowstyle";
        public const string Args_XpStyle                            = "xpstyle";
        public const string Args_ConfigurationName                  = "configName";

        

        //Help Contnet File
        public const string HelpFile                                = "IndraWorks_UsersGuide.chm";

        //Panel Service
        public const string RegisterForPanelServiceMessages = "REGISTER_FOR_PANELSERVICE_MESSAGES";
        /// <summary>
        /// Counterpart of RegisterForPanelServiceMessages above. The two strings differ only in the
        /// leading "UN".
        /// </summary>
        public const string UnRegisterForPanelServiceMessages = "UNREGISTER_FOR_PANELSERVICE_MESSAGES";
        
        /// <summary>
        /// Section name followed by the entry keys for restart information. These are only names
        /// and carry no values themselves.
        /// </summary>
        public const string RestartInfoSection = "RestartInfoSection";
        public const string RestartInfoLastFocusedWindow = "LastFocusedWindow";
        public const string RestartInfoLastFocusedDocumentWindow = "LastFocusedDocumentWindow";
        public const string RestartInfoLastFocusedToolWindow = "LastFocusedToolWindow";
        public const string IgnoreRestoreLayoutInStartup = "IgnoreRestoreLayoutInStartup";
        public const string DefaultPerspectiveWorkAreaWidth = "DefaultPerspectiveWorkAreaWidth";
        public const string DefaultPerspectiveWorkAreaHeight = "DefaultPerspectiveWorkAreaHeight";


        //Docking Manager Document Window List Extension
        public const string DocWindowListSection = "DocWindowList";   
        public const string DocWindowCount = "DisplayedWindowsInMenu";
        /// <summary>
        /// The default of 10 lies inside the range from DocWindowMenu_DefaultCountMin (4) to
        /// DocWindowMenu_DefaultCountMax (16). Keep the three values consistent when changing any
        /// one of them.
        /// </summary>
        public const int DocWindowMenu_DefaultCount = 10;
        public const int DocWindowMenu_DefaultCountMin = 4;
        public const int DocWindowMenu_DefaultCountMax = 16;

        //ShutDown values
        public const int OPDShutDownPriorityLevel = 641;
        public const int ENGShutDownPriorityLevel = 642;

        /// <summary>
        /// The private constructor prevents instances from being created. Const values are copied
        /// by the compiler into every place that uses them, so changing one requires rebuilding the
        /// code that reads it.
        /// </summary>
        private DDPConstants() {
        }
    }
}
