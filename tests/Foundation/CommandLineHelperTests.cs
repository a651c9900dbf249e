/*
 * Checks CommandLineHelper lookups of arguments written with a leading dash, a slash or no prefix,
 * with a value after = or : or with none, both case-insensitively and case-sensitively, and that a
 * removed argument is no longer handed on.
 */
using Callalor.DDP.BaseUtils.CommandLineHelper;
using Xunit;

namespace Callalor.DDP.Tests.Foundation
{
    public class CommandLineHelperTests
    {
        [Fact]
        public void LooksUpArgumentsWithOrWithoutCase()
        {
            // With true, TickCount matches -tickcount=1A2B and yields 1A2B, while with false it
            // matches nothing. A flag without a value yields the empty string, and an absent name
            // yields null.
            CommandLineHelper helper = new CommandLineHelper(new[] { "-tickcount=1A2B", "/NoSplashScreenInfo", "externalSplashImage:c:\\x.png" });
            Assert.Equal("1A2B", helper.GetCommandArg("TickCount", true));
            Assert.Null(helper.GetCommandArg("TickCount", false));
            Assert.True(helper.ContainsCommandArg("nosplashscreeninfo", true));
            Assert.False(helper.ContainsCommandArg("nosplashscreeninfo", false));
            Assert.Equal("", helper.GetCommandArg("NoSplashScreenInfo", false));
            Assert.Equal("c:\\x.png", helper.GetCommandArg("externalSplashImage", true));
            Assert.Null(helper.GetCommandArg("useNotFormName", true));
        }

        [Fact]
        public void RemovedArgumentIsNotHandedOn()
        {
            CommandLineHelper helper = new CommandLineHelper(new[] { "-tickcount=1", "CreateStartAssembly", "-TICKCOUNT=2" });
            // Removing tickcount case-insensitively drops both -tickcount=1 and -TICKCOUNT=2,
            // leaving only the plain argument.
            helper.RemoveCommandArg("tickcount", true);
            Assert.Equal(new[] { "CreateStartAssembly" }, helper.GetCommandLineArgs());
            Assert.False(helper.ContainsCommandArg("tickcount", true));
        }
    }
}
