/*
 * Plain data classes for a style category that owns a list of styles, each with an id, a name and
 * a preview image.
 */
using System.Collections.Generic;

namespace WPSPrint
{
    public class UiStyleModel
    {
        public string id { get; set; }
        public string cat_name { get; set; }
        public string type { get; set; }
        public List<ListSytle> lst_style { get; set; }

    }

    public class ListSytle
    {
        public string id { get; set; }
        public string style_name { get; set; }
        public string img_preview { get; set; }
    }
}
