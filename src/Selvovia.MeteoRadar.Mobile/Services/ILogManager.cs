/*
 * Hands out a logger, and the compiler fills in the caller's source file path.
 */
namespace Selvovia.MeteoRadar.Mobile.Services
{
    public interface ILogManager
    {
        ILogger GetLog([System.Runtime.CompilerServices.CallerFilePath] string callerFilePath = "");
    }
}
