/*
 * Holds scan settings with defaults of Auto source, A4, 200 dpi and scale 1. It turns the source
 * and page size names into NAPS2 values, falling back to Auto and A4 for names it does not
 * recognise.
 */
using System;

namespace LorroLor.src
{
    /// <summary>
    /// Scan settings as the page sends them; names are turned into NAPS2's values here.
    /// </summary>
    public class DeviceOption
    {
        public String PaperSource { get; set; } = "Auto";
        public String PageSize { get; set; } = "A4";
        public int Dpi { get; set; } = 200;
        public int AutoDeskew { get; set; }
        public int RotateDegrees { get; set; }
        public int FlipDuplexedPages { get; set; }
        public int ScaleRatio { get; set; } = 1;

        public NAPS2.Scan.PaperSource getScanPaperSource()
        {
            // The match ignores case, so "duplex" gives Duplex. "Tray" or null gives Auto, and a
            // numeric string such as "1" parses to the enum member with that value.
            return Enum.TryParse(PaperSource, true, out NAPS2.Scan.PaperSource source) ? source : NAPS2.Scan.PaperSource.Auto;
        }

        public NAPS2.Scan.PageSize getScanPageSize()
        {
            // The match is exact and case-sensitive, so "a3", "B9" or null all give A4.
            switch (PageSize)
            {
                case "A3": return NAPS2.Scan.PageSize.A3;
                case "A5": return NAPS2.Scan.PageSize.A5;
                case "Letter": return NAPS2.Scan.PageSize.Letter;
                case "Legal": return NAPS2.Scan.PageSize.Legal;
                default: return NAPS2.Scan.PageSize.A4;
            }
        }
    }
}
