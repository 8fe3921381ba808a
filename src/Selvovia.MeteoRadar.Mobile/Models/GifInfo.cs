using System;

namespace Selvovia.MeteoRadar.Mobile.Models
{
    /// <summary>
    /// Both properties stay null until a caller assigns them.
    /// </summary>
    public class GifInfo
    {
        /// <summary>
        /// Array di byte della gif animata
        /// </summary>
        public byte[] GifBytes { get; set; }

        /// <summary>
        /// contatore progressivo per fare refresh nella WebView
        /// </summary>
        public string ProgressiveCounter { get; set; }
    }
}
