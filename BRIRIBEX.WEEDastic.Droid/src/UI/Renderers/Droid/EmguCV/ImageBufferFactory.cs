using System;
using System.Collections.Generic;
using System.Drawing;

namespace BRIRIBEX.WEEDastic.UI.Renderers.Droid.EmguCV
{
    /// <summary>
    /// Keeps one buffer per size, made on first use, so frames of a size reuse the same buffer. Thread-safe;
    /// Dispose disposes the buffers, after which GetBuffer throws.
    /// </summary>
    public sealed class ImageBufferFactory<T> : IDisposable where T : class
    {
        private readonly Func<Size, T> _create;
        private readonly Dictionary<Size, T> _buffers = new Dictionary<Size, T>();
        private bool _disposed;

        public ImageBufferFactory(Func<Size, T> create)
        {
            _create = create ?? throw new ArgumentNullException(nameof(create));
        }

        public T GetBuffer(Size size)
        {
            lock (_buffers)
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(nameof(ImageBufferFactory<T>));
                }

                if (!_buffers.TryGetValue(size, out var buffer))
                {
                    buffer = _create(size);
                    _buffers.Add(size, buffer);
                }

                return buffer;
            }
        }

        public void Dispose()
        {
            lock (_buffers)
            {
                foreach (var buffer in _buffers.Values)
                {
                    (buffer as IDisposable)?.Dispose();
                }

                _buffers.Clear();
                _disposed = true;
            }
        }
    }
}
