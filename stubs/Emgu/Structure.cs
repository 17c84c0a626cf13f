// Stand-in for Emgu CV (Emgu.CV.Structure): the colour types of Image<TColor, TDepth>.
namespace Emgu.CV
{
    public interface IColor
    {
        /// <summary>Number of channels.</summary>
        int Dimension { get; }
    }
}

namespace Emgu.CV.Structure
{
    public struct Bgr : IColor
    {
        public Bgr(double blue, double green, double red)
        {
            Blue = blue;
            Green = green;
            Red = red;
        }

        public double Blue { get; }
        public double Green { get; }
        public double Red { get; }

        public int Dimension => 3;
    }

    public struct Gray : IColor
    {
        public int Dimension => 1;
    }
}
