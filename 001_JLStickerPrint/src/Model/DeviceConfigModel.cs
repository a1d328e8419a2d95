/*
 * Shape of a device configuration reply: a success flag, a msg string and a data object that
 * splits into eight sections. Four levels of nesting hang off uistyle: Uistyle holds Lst_Style
 * items, which hold Lst_Layout items, which hold Ele_Childs. Properties typed object accept
 * whatever value is assigned, and callers must cast or convert them. The trailing ? marks on
 * reference types are nullable annotations only and change nothing at run time.
 */
using System;

namespace JL_StickerPrint.Model
{
    /// <summary>
    /// The class has no access modifier, so it is internal and visible only inside this assembly,
    /// although its nested classes are public.
    /// </summary>
    class DeviceConfigModel
    {
        public bool success { get; set; }
        public string msg { get; set; }
        public Data data { get; set; }

        /// <summary>
        /// uistyle, ui and upload are arrays; the other five sections are single objects. Any of
        /// the eight may be null.
        /// </summary>
        public class Data
        {
            /// <summary>
            /// The qualified name makes clear that Type here is the nested class, not System.Type
            /// brought in by using System.
            /// </summary>
            public Model.DeviceConfigModel.Type? type { get; set; }
            public Model.DeviceConfigModel.Uistyle[]? uistyle { get; set; }
            public Model.DeviceConfigModel.Ui[]? ui { get; set; }
            public Model.DeviceConfigModel.Wait? wait { get; set; }
            public Model.DeviceConfigModel.Price? price { get; set; }
            public Model.DeviceConfigModel.Upload[]? upload { get; set; }
            public Model.DeviceConfigModel.Config? config { get; set; }
            public Model.DeviceConfigModel.Arconfig? arconfig { get; set; }
        }

        /// <summary>
        /// Has the same member names as typeModel, but here langId and deviceType are ints where
        /// typeModel has strings, so copying between them needs conversion.
        /// </summary>
        public class Type
        {
            public int langId { get; set; }
            public int paperDirection { get; set; }
            public string lockPassword { get; set; }
            public int deviceType { get; set; }
            public int bannerType { get; set; }
            public bool type1 { get; set; }
            public bool type2 { get; set; }
            public bool type3 { get; set; }
            public bool type4 { get; set; }
            public bool type5 { get; set; }
            public bool type6 { get; set; }
            public bool type7 { get; set; }
            public bool type8 { get; set; }
        }

        /// <summary>
        /// All members are ints except title.
        /// </summary>
        public class Wait
        {
            public int id { get; set; }
            public int waitSecPageSltstyle { get; set; }
            public int waitSecPay { get; set; }
            public int waitSecPho { get; set; }
            public int waitSecAicg { get; set; }
            public int waitSecPrt { get; set; }
            public string title { get; set; }
        }

        /// <summary>
        /// price1 to price3, both discounts, the two free counts, enTitle and p81 to p83 are typed
        /// object, so their values need converting before arithmetic. The 21 members p11 through
        /// p73 are ints.
        /// </summary>
        public class Price
        {
            public int id { get; set; }
            public string title { get; set; }
            public object price1 { get; set; }
            public object price2 { get; set; }
            public object price3 { get; set; }
            public int langId { get; set; }
            public object? enTitle { get; set; }
            public object discount2 { get; set; }
            public object discount3 { get; set; }
            public int userId { get; set; }
            public int adminId { get; set; }
            public object freeReCount { get; set; }
            public object freePrintCount { get; set; }
            public int p11 { get; set; }
            public int p12 { get; set; }
            public int p13 { get; set; }
            public int p21 { get; set; }
            public int p22 { get; set; }
            public int p23 { get; set; }
            public int p31 { get; set; }
            public int p32 { get; set; }
            public int p33 { get; set; }
            public int p41 { get; set; }
            public int p42 { get; set; }
            public int p43 { get; set; }
            public int p51 { get; set; }
            public int p52 { get; set; }
            public int p53 { get; set; }
            public int p61 { get; set; }
            public int p62 { get; set; }
            public int p63 { get; set; }
            public int p71 { get; set; }
            public int p72 { get; set; }
            public int p73 { get; set; }
            public object p81 { get; set; }
            public object p82 { get; set; }
            public object p83 { get; set; }
            public int deviceType { get; set; }
        }

        /// <summary>
        /// All members are strings or ints with no logic; score1 to score8, scoreAr and typeScale1
        /// to typeScale6 are ints.
        /// </summary>
        public class Config
        {
            public int id { get; set; }
            public string qnaccessKey { get; set; }
            public string qnsecretKey { get; set; }
            public string qnbucket { get; set; }
            public string qnuploadDir { get; set; }
            public string qnaccessDomain { get; set; }
            public int score1 { get; set; }
            public int score2 { get; set; }
            public int score3 { get; set; }
            public int typeScale1 { get; set; }
            public int typeScale2 { get; set; }
            public int typeScale3 { get; set; }
            public int typeScale4 { get; set; }
            public int typeScale5 { get; set; }
            public int typeScale6 { get; set; }
            public int score4 { get; set; }
            public int score5 { get; set; }
            public int score6 { get; set; }
            public int score7 { get; set; }
            public int scoreAr { get; set; }
            public string orderPhone { get; set; }
            public int score8 { get; set; }
            public string devName { get; set; }
            public int devUpdate1 { get; set; }
            public int devUpdate2 { get; set; }
        }

        /// <summary>
        /// Every member except id is typed object, so each value must be cast before use.
        /// </summary>
        public class Arconfig
        {
            public int id { get; set; }
            public object devId { get; set; }
            public object arPlayType { get; set; }
            public object arVideoType { get; set; }
            public object arPagerType { get; set; }
            public object pagerRadian { get; set; }
            public object r1 { get; set; }
            public object r2 { get; set; }
            public object r3 { get; set; }
            public object r4 { get; set; }
            public object r5 { get; set; }
            public object mp3 { get; set; }
            public object videoOrGif { get; set; }
            public object firstPage { get; set; }
            public object arBg { get; set; }
        }

        /// <summary>
        /// id is a string here, while most other sections use int ids.
        /// </summary>
        public class Uistyle
        {
            public string id { get; set; }
            public string cat_name { get; set; }
            public Model.DeviceConfigModel.Lst_Style[]? lst_style { get; set; }
            public int type { get; set; }
        }

        /// <summary>
        /// Its lst_layout array holds the layers for this style; img_preview may be null.
        /// </summary>
        public class Lst_Style
        {
            public string id { get; set; }
            public string style_name { get; set; }
            public string? img_preview { get; set; }
            public int img_type { get; set; }
            public int cut_type { get; set; }
            public bool isClient { get; set; }
            public bool keepBgImg { get; set; }
            public int ar8 { get; set; }
            public Model.DeviceConfigModel.Lst_Layout[]? lst_layout { get; set; }
        }

        /// <summary>
        /// Position and size are ints here. Each layout can carry its own ele_childs array.
        /// </summary>
        public class Lst_Layout
        {
            public string id { get; set; }
            public int layer_type { get; set; }
            public int pho_idx { get; set; }
            public string ai_json_code { get; set; }
            public object uicode { get; set; }
            public object uiname { get; set; }
            public int left { get; set; }
            public int top { get; set; }
            public int width { get; set; }
            public int height { get; set; }
            public int corner_topLeft { get; set; }
            public int corner_topRight { get; set; }
            public int corner_bottomRight { get; set; }
            public int corner_bottomLeft { get; set; }
            public int render_rotate_angle { get; set; }
            public bool is_remove_corner_when_prt { get; set; }
            public int stretch { get; set; }
            public object file_path { get; set; }
            public object text { get; set; }
            public object text_font { get; set; }
            public object text_color { get; set; }
            public int horizontalAlignment { get; set; }
            public Model.DeviceConfigModel.Ele_Childs[]? ele_childs { get; set; }
        }

        /// <summary>
        /// Matches Lst_Layout member for member with three differences. left, top, width and height
        /// are floats. uiname and file_path are strings. There is no ele_childs member, so the
        /// nesting stops at this level.
        /// </summary>
        public class Ele_Childs
        {
            public string id { get; set; }
            public int layer_type { get; set; }
            public int pho_idx { get; set; }
            public string ai_json_code { get; set; }
            public object uicode { get; set; }
            public string uiname { get; set; }
            public float left { get; set; }
            public float top { get; set; }
            public float width { get; set; }
            public float height { get; set; }
            public int corner_topLeft { get; set; }
            public int corner_topRight { get; set; }
            public int corner_bottomRight { get; set; }
            public int corner_bottomLeft { get; set; }
            public int render_rotate_angle { get; set; }
            public bool is_remove_corner_when_prt { get; set; }
            public int stretch { get; set; }
            public string file_path { get; set; }
            public object text { get; set; }
            public object text_font { get; set; }
            public object text_color { get; set; }
            public int horizontalAlignment { get; set; }
        }

        /// <summary>
        /// Uses the same b-prefixed names as UIModel, but userId and langId are ints here and
        /// strings there; UIModel also adds a separate ID string.
        /// </summary>
        public class Ui
        {
            public int id { get; set; }
            public string b0 { get; set; }
            public object b01 { get; set; }
            public string b00 { get; set; }
            public string b1 { get; set; }
            public string b2 { get; set; }
            public object b3 { get; set; }
            public string? b4 { get; set; }
            public string? b5 { get; set; }
            public string? b6 { get; set; }
            public string? b7 { get; set; }
            public string b8 { get; set; }
            public string b9 { get; set; }
            public string? b10 { get; set; }
            public string? b11 { get; set; }
            public string? b12 { get; set; }
            public string? b13 { get; set; }
            public string? b14 { get; set; }
            public string? b15 { get; set; }
            public string? b16 { get; set; }
            public int isLand { get; set; }
            public string? b18 { get; set; }
            public string? b19 { get; set; }
            public string? b17 { get; set; }
            public string? b20 { get; set; }
            public string? b21 { get; set; }
            public string? b22 { get; set; }
            public string? b23 { get; set; }
            public string? b24 { get; set; }
            public string? b25 { get; set; }
            public string? b26 { get; set; }
            public string qrcolor { get; set; }
            public object i { get; set; }
            public string v { get; set; }
            public object name { get; set; }
            public int userId { get; set; }
            public string unicolor { get; set; }
            public int uitype { get; set; }
            public object f { get; set; }
            public int typeId { get; set; }
            public string b1090 { get; set; }
            public object b1091 { get; set; }
            public string? b1092 { get; set; }
            public object b1093 { get; set; }
            public string qrbgcolor { get; set; }
            public string? unirevcolor { get; set; }
            public object b27 { get; set; }
            public string? b28 { get; set; }
            public string? b29 { get; set; }
            public string? b30 { get; set; }
            public string? b31 { get; set; }
            public string? b32 { get; set; }
            public string? b33 { get; set; }
            public string? b34 { get; set; }
            public string? b35 { get; set; }
            public string? b36 { get; set; }
            public string? b37 { get; set; }
            public object b38 { get; set; }
            public int langId { get; set; }
            public string h5color { get; set; }
            public string? b39 { get; set; }
            public object b40 { get; set; }
            public string? b41 { get; set; }
            public string? b42 { get; set; }
            public string? b43 { get; set; }
            public string? b44 { get; set; }
            public string? b45 { get; set; }
            public object b46 { get; set; }
            public object b47 { get; set; }
        }

        /// <summary>
        /// An id and a title plus eight int members, g1 to g4 and o1 to o4.
        /// </summary>
        public class Upload
        {
            public int id { get; set; }
            public string title { get; set; }
            public int g1 { get; set; }
            public int g2 { get; set; }
            public int g3 { get; set; }
            public int g4 { get; set; }
            public int o1 { get; set; }
            public int o2 { get; set; }
            public int o3 { get; set; }
            public int o4 { get; set; }
        }
    }
}
