// Stand-in for Emgu CV (Emgu.CV.IInputArray/IOutputArray): what CvInvoke and CopyTo accept; here each gives its Mat.
namespace Emgu.CV
{
    public interface IInputArray
    {
        /// <summary>The matrix holding the pixels (shared, not copied).</summary>
        Mat GetInputArray();
    }

    public interface IOutputArray : IInputArray
    {
        Mat GetOutputArray();
    }

    public interface IInputOutputArray : IOutputArray
    {
    }
}
