using System.Runtime.CompilerServices;

namespace Selvovia.MeteoRadar.Mobile.Services
{
    /// <summary>
    /// Levels run Trace, Debug, Info, Warn, Error, Fatal, least to most severe. Each takes a
    /// message plus params arguments; a call with no extra arguments passes an empty array.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// livello traccia
        /// </summary>
        /// <param name="text"></param>
        /// <param name="args"></param>
        void Trace(string text, params object[] args);
        /// <summary>
        /// livello debug
        /// </summary>
        /// <param name="text"></param>
        /// <param name="args"></param>
        void Debug(string text, params object[] args);
        /// <summary>
        /// livello informazioni
        /// </summary>
        /// <param name="text"></param>
        /// <param name="args"></param>
        void Info(string text, params object[] args);
        /// <summary>
        /// livello avvertimenti
        /// </summary>
        /// <param name="text"></param>
        /// <param name="args"></param>
        void Warn(string text, params object[] args);
        /// <summary>
        /// livello errore
        /// </summary>
        /// <param name="text"></param>
        /// <param name="args"></param>
        void Error(string text, params object[] args);
        /// <summary>
        /// livello fatale
        /// </summary>
        /// <param name="text"></param>
        /// <param name="args"></param>
        void Fatal(string text, params object[] args);
    }
}
