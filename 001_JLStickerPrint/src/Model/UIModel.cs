/*
 * A flat counterpart of DeviceConfigModel.Ui with the same b-prefixed names. Several types differ
 * from Ui: userId and langId are strings here, h5color is nullable and b1092 is not. Conversion is
 * needed when copying between the two.
 */
namespace JL_StickerPrint.Model
{
    public class UIModel
    {
        /// <summary>
        /// ID and id are separate properties because C# names are case-sensitive; setting one
        /// leaves the other untouched.
        /// </summary>
        public string ID { get; set; }
        public string b1 { get; set; }
        public string b2 { get; set; }
        public string b0 { get; set; }
        public string? b00 { get; set; }
        public string v { get; set; }
        public string b1092 { get; set; }
        public string b1090 { get; set; }
        /// <summary>
        /// A string here, while Ui.langId is an int.
        /// </summary>
        public string langId { get; set; }
        public string qrcolor { get; set; }
        public string qrbgcolor { get; set; }
        public int id { get; set; }
        public object b01 { get; set; }
        public object? b3 { get; set; }
        public string? b4 { get; set; }
        public string? b5 { get; set; }
        public string? b6 { get; set; }
        public string? b7 { get; set; }
        public string b8 { get; set; }
        public string b9 { get; set; }
        public string? b10 { get; set; }//* 待展示广告图片路径
        public string? b11 { get; set; }//* 内嵌式广告展示【0/空 ：不显示，1：显示】
        public string? b12 { get; set; }//* 待展示广告1【0/空 ：不显示，1：显示】
        public string? b13 { get; set; }//* 待展示广告2【0/空 ：不显示，1：显示】
        public string? b14 { get; set; }//* 待展示广告3【0/空 ：不显示，1：显示】
        public string? b15 { get; set; }//* 页面广告展示【0/空 ：不显示，1：显示】

        public string? b16 { get; set; }//* 横竖排列顺序【0/空 ：横版，1：竖版】
        /// <summary>
        /// An int, unlike the string flags b11 to b16 around it.
        /// </summary>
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
        public object i { get; set; }

        public object name { get; set; }
        /// <summary>
        /// A string here, while Ui.userId is an int.
        /// </summary>
        public string userId { get; set; }
        public string unicolor { get; set; }
        public int uitype { get; set; }
        public object f { get; set; }
        public int typeId { get; set; }
        public object b1091 { get; set; }
        public object b1093 { get; set; }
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
        /// <summary>
        /// Nullable here, while Ui.h5color is not marked nullable.
        /// </summary>
        public string? h5color { get; set; }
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

}
