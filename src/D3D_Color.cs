/*
 * Holds a color as four floats that are read and written in the order red, green, blue, alpha, so
 * read and write must keep that order. ToString prints the four values in braces, separated by
 * commas.
 */
using System.Globalization;

namespace ZENTAVIO
{
    public struct D3D_Color
    {
        private float red;
        private float green;
        private float blue;
        private float alpha;

        public void read(ZENTAVIOBinaryReader input)
        {
            red = input.ReadSingle();
            green = input.ReadSingle();
            blue = input.ReadSingle();
            alpha = input.ReadSingle();
        }
        public void write(ZENTAVIOBinaryWriter output)
        {
            output.Write(red);
            output.Write(green);
            output.Write(blue);
            output.Write(alpha);
        }
        public override string ToString()
        {
            // The British culture gives a period as the decimal separator, so the text does not
            // depend on the machine's locale: a color of 1, 0.5, 0, 1 prints as {1,0.5,0,1}.
            CultureInfo provider = new CultureInfo("en-GB");
            return "{" + red.ToString(provider.NumberFormat) + "," + green.ToString(provider.NumberFormat) + "," + blue.ToString(provider.NumberFormat) + "," + alpha.ToString(provider.NumberFormat) + "}";
        }
    }
}
