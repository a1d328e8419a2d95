/*
 * Holds the fields of one print-job message as settable properties; PrintControl reads ImgPath
 * from it to load the job's preview image.
 */
using System;

namespace JL_StickerPrint
{
    public class JsonMsg
    {
        public string action { get; set; }
        public string pic { get; set; }
        public string size { get; set; }
        public string merterialType { get; set; }
        public string isProfile { get; set; }
        public string code { get; set; }
        public string result { get; set; }

        public int time { get; set; }

        /// <summary>
        /// A new message starts out printable and not to be cut until a caller sets otherwise.
        /// </summary>
        public bool CanPrint { get; set; } = true;

        public bool CanCut { get; set; } = false;


        public string MissonID { get; set; }

        public string ImgPath { get; set; }

        public Int16 PrintNum { get; set; }

        public string PrintPath { get; set; }
        public string ImageName { get; set; }
        public string PrintCode { get; set; }

    }
}
