using Callalor.DDP.DesktopServices.AboutBoxManager;

// The about box lines, icon and main image of the program (its main component in the about box).
[assembly: AboutInfo1("Engineering Desktop")]
[assembly: AboutInfo2("Version 1.0")]
[assembly: AboutInfo3("Desktop for engineering field devices")]
[assembly: AboutInfo4("Copyright (c) Callalor")]
[assembly: AboutIcon("Callalor.DDP.AboutBoxManager.AboutBoxManager.AboutIcon")]
[assembly: AboutMainImage(typeof(Callalor.DDP.AboutBoxManager.AboutBoxManager), "AboutMainImage")]
