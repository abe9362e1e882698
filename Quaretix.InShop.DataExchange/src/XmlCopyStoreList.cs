/*
 * Keeps record XML strings out of memory by appending each one to a temporary file and keeping
 * only its byte range as a FilePosition entry in the list. Add and AddAsync write a record, flush
 * it, and record the stream position before and after, so each range covers exactly that record's
 * UTF-8 bytes. getString and getStringAsync read a record back. When the record is not cached,
 * they first drop the previously cached batch and then load up to 100 consecutive records in one
 * pass, caching their text in Source. Once stored ranges turn out not to be contiguous, batching
 * stays off and only the requested record is read. DeleteFile closes any held stream and removes
 * the file, but only outside server mode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Quaretix.InShop.Misc.Profiling;

namespace Quaretix.InShop.DataExchange {
    internal class XmlCopyStoreList: List<FilePosition>{
        /// <summary>
        /// Maximum number of consecutive records read and cached in one load; asking for index 250
        /// in a list of 1000 contiguous records caches 250 through 349.
        /// </summary>
        private const int BATCH_LOAD_LENGTH = 100;

        private string _FileName;
        /// <summary>
        /// In server mode the temporary file sits next to the input file, the constructor does not
        /// open it, and DeleteFile leaves it in place.
        /// </summary>
        private bool ServerMode;
        /// <summary>
        /// Long-lived stream used by Add when set; while it is null, each Add opens and closes a
        /// stream of its own. After LockFile it holds a read-only stream instead.
        /// </summary>
        private FileStream _openedFile;
        private TextWriter _textWriter;
        /// <summary>
        /// Once a gap between consecutive ranges sets this, it stays true: getString stops
        /// releasing batches, and LoadXmlSource returns only the requested record without caching
        /// it.
        /// </summary>
        private bool _batchDisabled = false;
        /// <summary>
        /// List index of the last record that got a cached Source in the last loaded batch.
        /// ReleasePreviousBatch clears from this index downwards.
        /// </summary>
        private int _lastBatchIndex = -1;

        internal XmlCopyStoreList(string FileName, bool ServerMode, string collectionRootNode) {
            this.ServerMode = ServerMode;
            string tempFilePath;
            // Server mode writes the temporary file into the input file's directory; otherwise it
            // goes into a fixed subfolder of the user temp path, which is created when missing.
            if (ServerMode) {
                tempFilePath = Path.GetDirectoryName(FileName);
            } else {
                tempFilePath = Path.Combine(Path.GetTempPath(), "Quaretix\\IS4\\Temp\\import");
                if (!Directory.Exists(tempFilePath)) Directory.CreateDirectory(tempFilePath);
            }

            string tempFileName = Path.GetFileNameWithoutExtension(FileName);
            string tempFileNameActionPart = string.Empty;
            if (!string.IsNullOrEmpty(collectionRootNode)) tempFileNameActionPart += "-" + collectionRootNode;
            // The name joins the input file's base name, an optional dash with the collection
            // name, and a timestamp down to fractions of a second, so orders.xml with collection
            // items becomes orders-items-<timestamp>.xml.
            tempFileName += tempFileNameActionPart + "-" + DateTime.Now.ToString("yyyyMMddhhmmssfffff") + ".xml";

            _FileName = Path.Combine(tempFilePath, tempFileName);
            // A leftover file with the same name is removed so that appended offsets start again
            // from zero.
            if (File.Exists(_FileName)) File.Delete(_FileName);

            // Outside server mode the write stream opens here. In server mode the caller opens it
            // with CreateAndOpenFile; until then, each Add opens the file itself.
            if (!ServerMode) CreateAndOpenFile(false);
        }

        public void CreateAndOpenFile(bool useAsync) {
            // Append mode puts every write at the end of the file, and FileShare.Read still lets
            // other streams open the file for reading while this writer is open.
            _openedFile = new FileStream(_FileName, FileMode.Append, FileAccess.Write, FileShare.Read, 4096, useAsync);
            _textWriter = new StreamWriter(_openedFile, Encoding.UTF8);
        }

        public void Add(string value) {
            using (Profiler.Profile(this)) {
                var position = new FilePosition();
                // Without a held stream a new one is opened per record; Append mode places it at
                // the file end, so its Position is still the correct start offset.
                if (_openedFile == null) {
                    using (var fs = new FileStream(_FileName, FileMode.Append, FileAccess.Write)) {
                        using (var tr = new StreamWriter(fs, Encoding.UTF8)) {
                            Add(value, position, fs, tr);
                        }
                    }
                } else {
                    Add(value, position, _openedFile, _textWriter);
                }
            }
        }

        public async System.Threading.Tasks.Task AddAsync(string value) {
            var position = new FilePosition();
            if (_openedFile == null) {
                using (var fs = new FileStream(_FileName, FileMode.Append, FileAccess.Write, FileShare.Read, 4096, true)) {
                    using (var tr = new StreamWriter(fs, Encoding.UTF8)) {
                        await AddAsync(value, position, fs, tr);
                    }
                }
            } else {
                await AddAsync(value, position, _openedFile, _textWriter);
            }
        }

        private void Add(string value, FilePosition position, FileStream fs, TextWriter tr) {
            using (Profiler.Profile(this, "Add2", null)) {
                // The previous Add flushed, so Position is the byte offset where this record
                // starts. The range excludes its end: a 40-byte record written at 120 gets 120 to
                // 160.
                position.StartIndex = fs.Position;
                tr.Write(value);
                // Flushing here is what makes FinishIndex the true end offset; without it,
                // characters still buffered in the writer would be missing and the range would be
                // too short.
                tr.Flush();
                position.FinishIndex = fs.Position;
                base.Add(position);
            }
        }

        private async System.Threading.Tasks.Task AddAsync(string value, FilePosition position, FileStream fs, TextWriter tr) {
            position.StartIndex = fs.Position;
            await tr.WriteAsync(value);
            await tr.FlushAsync();
            position.FinishIndex = fs.Position;
            base.Add(position);
        }

        /// <summary>
        /// Server mode keeps both the file and any held stream. Otherwise the stream is closed
        /// first so it does not block the delete, and a failed delete is ignored.
        /// </summary>
        public void DeleteFile() {
            if (!ServerMode) {
                UnlockFile();
                try {
                    File.Delete(_FileName);
                } catch (Exception) {
                }
            }
        }

        /// <summary>
        /// Closing the writer also closes the stream it wraps. The stream field is cleared in a
        /// finally block, so it ends up null even if closing fails.
        /// </summary>
        private void UnlockFile() {
            if (_textWriter != null) {
                try {
                    _textWriter.Close();
                    _textWriter.Dispose();
                    _textWriter = null;
                } catch {
                }
            }
            if (_openedFile != null) {
                try {
                    try {
                        _openedFile.Close();
                        _openedFile.Dispose();
                    } catch {
                    }
                }
                finally {
                    _openedFile = null;
                }
            }
        }

        /// <summary>
        /// Returns a record's text: null for an entry cleared by releaseNode, the cached Source
        /// when there is one, and otherwise a fresh load. An index outside the list throws from the
        /// List indexer.
        /// </summary>
        public string getString(int index) {
            using (Profiler.Profile(this)) {
                if (base[index] == null) return null;
                var res = string.Empty;
                if (base[index].Source == null) {
                    if (!_batchDisabled) {
                        // Cached text from the last batch is dropped before the next load so that
                        // it does not pile up across batches.
                        ReleasePreviousBatch();
                    }
                    res = LoadXmlSource(index);
                } else res = base[index].Source;
                return res;
            }
        }

        /// <summary>
        /// Opens its own read stream and seeks once to the requested record. It then keeps reading
        /// while each next record begins where the previous one ended. It stops at the list end,
        /// after 100 records, at a released entry, or at an entry that is already cached. Only the
        /// first record's trimmed text is returned; the rest are cached for later calls.
        /// </summary>
        private string LoadXmlSource(int index) {
            using (Profiler.Profile(this)) {
                string res = string.Empty;
                var myBuffer = new byte[16384];
                // With the default share mode this open fails while a writer holds the file, so
                // reading works after LockFile has closed the writer.
                using (var fs = new FileStream(_FileName, FileMode.Open, FileAccess.Read)) {
                    using (var tr = new StreamReader(fs, Encoding.UTF8)) {
                        long prevPosition = -1L;
                        for (int i = 0; i < BATCH_LOAD_LENGTH; i++) {
                            if (!(index + i < Count)) break;
                            FilePosition position = base[index + i];
                            if (position == null) break;
                            if (position == null || position.Source != null) break;
                            if (prevPosition == -1L) {
                                // Only the first record seeks; later records rely on the stream
                                // having advanced exactly to their StartIndex.
                                fs.Position = position.StartIndex;
                            } else if (prevPosition != position.StartIndex) {
                                //fragmentation, skip caching
                                _batchDisabled = true;
                                break;
                            }
                            // Length of the range in bytes. Records of up to 16384 bytes reuse the
                            // shared buffer, and longer ones get a buffer of their own size.
                            int len = (int)(position.FinishIndex - position.StartIndex);
                            byte[] bytes;
                            if (len <= myBuffer.Length) bytes = myBuffer;
                            else bytes = new byte[len];
                            // Only the cnt bytes that this single Read returned are decoded.
                            int cnt = fs.Read(bytes, 0, len);
                            string source = Encoding.UTF8.GetString(bytes, 0, cnt).Trim();
                            if (_batchDisabled) {
                                res = source;
                                break;
                            }
                            if (i == 0) res = source;
                            position.Source = source;
                            prevPosition = position.FinishIndex;
                            // With 100 records loaded from index 250, this ends at 349, the list
                            // index.
                            _lastBatchIndex = index + i;
                        }
                    }
                }
                return res;
            }
        }

        /// <summary>
        /// Performs the same batch read as LoadXmlSource, but with an asynchronous stream and
        /// awaited reads; it updates the same cache, _lastBatchIndex and batching flag.
        /// </summary>
        private async System.Threading.Tasks.Task<string> LoadXmlSourceAsync(int index) {
            using (Profiler.Profile(this)) {
                string result = string.Empty;
                var myBuffer = new byte[16384];
                using (var fs = new FileStream(_FileName, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, true)) {
                    using (var tr = new StreamReader(fs, Encoding.UTF8)) {
                        long prevPosition = -1L;
                        for (int i = 0; i < BATCH_LOAD_LENGTH; i++) {
                            if (!(index + i < Count)) break;
                            FilePosition position = base[index + i];
                            if (position == null) break;
                            if (position == null || position.Source != null) break;
                            if (prevPosition == -1L) {
                                fs.Position = position.StartIndex;
                            } else if (prevPosition != position.StartIndex) {
                                //fragmentation, skip caching
                                _batchDisabled = true;
                                break;
                            }
                            int len = (int)(position.FinishIndex - position.StartIndex);
                            byte[] bytes;
                            if (len <= myBuffer.Length) bytes = myBuffer;
                            else bytes = new byte[len];
                            int cnt = await fs.ReadAsync(bytes, 0, len);
                            string source = Encoding.UTF8.GetString(bytes, 0, cnt).Trim();
                            if (_batchDisabled) {
                                result = source;
                                break;
                            }
                            if (i == 0) result = source;
                            position.Source = source;
                            prevPosition = position.FinishIndex;
                            _lastBatchIndex = index + i;
                        }
                    }
                }
                return result;
            }
        }

        private void ReleasePreviousBatch() {
            // Clears list entries from _lastBatchIndex, counting down, and stops at the first
            // entry that is null or has no cache. The guard is > 0, so a single record cached
            // at list index 0 is never cleared here.
            if (_lastBatchIndex > 0) {
                for (int i = _lastBatchIndex; i >= 0; i--) {
                    if (base[i] == null || base[i].Source == null) break;
                    base[i].Source = null;
                }
            }
        }

        /// <summary>
        /// Asynchronous counterpart of getString, with the same order: release the previous batch,
        /// then load.
        /// </summary>
        public async System.Threading.Tasks.Task<string> getStringAsync(int index) {
            using (Profiler.Profile(this)) {
                if (base[index] == null) return null;
                string result = string.Empty;
                if (base[index].Source == null) {
                    if (!_batchDisabled) {
                        ReleasePreviousBatch();
                    }
                    result = await LoadXmlSourceAsync(index);
                } else result = base[index].Source;
                return result;
            }
        }

        /// <summary>
        /// Called by the readers once record collection ends. It closes the writer and, outside
        /// server mode, keeps a read-only handle on the file; in server mode no handle is kept.
        /// </summary>
        internal void LockFile() {
            UnlockFile();
            if (!ServerMode && _openedFile == null) {
                _openedFile = new FileStream(_FileName, FileMode.Open, FileAccess.Read);
            }
        }
    }
}
