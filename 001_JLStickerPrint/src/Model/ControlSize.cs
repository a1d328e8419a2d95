/*
 * Holds a size range and an angle range as from/to pairs.
 */
namespace JL_StickerPrint.Model
{
    public class ControlSize
    {
        public double Sizefrom { get; set; }
        public double Sizeto { get; set; }

        public int anglefrom { get; set; }
        public int angleto { get; set; }
    }
}
