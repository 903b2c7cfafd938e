/*
 * Pulls scanned pages from a ScanController one at a time. The scan starts on the first
 * MoveNextAsync, each later call advances to the next ProcessedImage shown by Current, and
 * DisposeAsync releases the stream.
 */
using NAPS2.Images;
using NAPS2.Scan;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorroLor.src
{
    internal class ScanEnumerator
    {
        private readonly ScanController _controller;
        private readonly ScanOptions _options;
        /// <summary>
        /// Once set, MoveNextAsync returns false without touching the underlying enumerator again.
        /// </summary>
        private bool _isCompleted;
        private IAsyncEnumerator<ProcessedImage> _enumerator;

        public ScanEnumerator(ScanController controller, ScanOptions options)
        {
            _controller = controller;
            _options = options;
        }

        public async Task<bool> MoveNextAsync()
        {
            if (_isCompleted)
            {
                return false;
            }

            if (_options == null)
            {
                return false;
            }

            if (_enumerator == null)
            {
                // Scan is not called until the first advance, so creating this object starts no
                // scan.
                _enumerator = _controller.Scan(_options).GetAsyncEnumerator();
            }

            var hasMore = await _enumerator.MoveNextAsync();

            if (!hasMore)
            {
                _isCompleted = true;
            }

            return !_isCompleted;
        }

        /// <summary>
        /// Null before the first advance and after DisposeAsync.
        /// </summary>
        public ProcessedImage Current => _enumerator?.Current;

        public async Task DisposeAsync()
        {
            if (_enumerator != null)
            {
                await _enumerator.DisposeAsync();
                _enumerator = null;
            }
        }
    }
}
