// Stand-in for Emgu CV (Emgu.Util): the disposable base of Mat and Image.
using System;

namespace Emgu.Util
{
    public abstract class DisposableObject : IDisposable
    {
        private bool _disposed;

        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            DisposeObject();
            GC.SuppressFinalize(this);
        }

        protected abstract void DisposeObject();
    }
}
