/*
 * Shares a pool of QR scanners between threads. Each scanner in _readers has a free flag at the
 * same index in _frees. Scan claims a free scanner under a lock, decodes outside the lock, and
 * then marks it free again. The MaxReader setter must run before any scan, because with an empty
 * pool Scan keeps waiting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace SmartDoor
{
    public class QrScannerMgr
    {
        /// <summary>
        /// Static lock that guards both lists, so a claim, a release and a resize never overlap.
        /// </summary>
        public static object _locker = new object();
        public List<TGMT.QrScanner> _readers = new List<TGMT.QrScanner>();
        public List<WelsaTro.AtomicBool> _frees = new List<WelsaTro.AtomicBool>();

        private static QrScannerMgr m_instance = null;
        private int _max_reader = 1;

        public QrScannerMgr()
        {

        }

        public static QrScannerMgr GetInstance()
        {
            lock (_locker)
            {
                if (m_instance == null)
                {
                    m_instance = new QrScannerMgr();
                }
            }
            return m_instance;
        }

        /// <summary>
        /// After clearing both lists, MaxReader must be set again before Scan can find a scanner.
        /// </summary>
        public void Reset()
        {
            lock (_locker)
            {
                this._readers.Clear();
                this._frees.Clear();
            }
        }

        /// <summary>
        /// Returns null for a missing file; otherwise loads a bitmap, scans it and disposes it.
        /// </summary>
        public TGMT.QR[] Scan(string filePath)
        {
            if (!System.IO.File.Exists(filePath))
            {
                return null;
            }

            using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(filePath))
            {
                return this.Scan(bmp);
            }
        }

        public TGMT.QR[] Scan(System.Drawing.Bitmap bmp)
        {
            if (bmp == null)
            {
                return null;
            }

            int free_idx = -1;
            TGMT.QrScanner reader = null;
            // Polls every millisecond until some flag reads true, so callers block while all
            // scanners are busy.
            while (reader == null)
            {
                lock(QrScannerMgr._locker)
                {
                    for (int i = 0; i < this._frees.Count; i++)
                    {
                        if (this._frees[i].Get())
                        {
                            // Clearing the flag inside the lock stops two threads from taking the
                            // same scanner.
                            this._frees[i].Set(false);
                            free_idx = i;
                            reader = this._readers[free_idx];
                            break;
                        }
                    }
                }

                if (reader == null)
                {
                    Thread.Sleep(1);
                }
            }

            try
            {
                // Decoding runs outside the lock, so other threads can claim the remaining
                // scanners at the same time.
                return reader.Scan(bmp);
            }
            finally
            {
                lock (_locker)
                {
                    // The flag is set back only while the slot still holds this scanner, so a
                    // release after Reset frees no slot that another thread has claimed since.
                    if (free_idx >= 0 && free_idx < this._frees.Count && this._readers[free_idx] == reader)
                    {
                        this._frees[free_idx].Set(true);
                    }
                }
            }
        }

        public int MaxReader
        {
            set
            {
                // Values below 1 become 1, so the pool always aims for at least one scanner.
                if (value < 1)
                {
                    value = 1;
                }

                lock (_locker)
                {
                    this._max_reader = value;

                    while (this._readers.Count < this._max_reader)
                    {
                        this._readers.Add(new TGMT.QrScanner());
                    }

                    while (this._frees.Count < this._max_reader)
                    {
                        this._frees.Add(new WelsaTro.AtomicBool(true));
                    }

                    // Shrinks only from the end and stops at the first busy scanner. Example: with
                    // 4 scanners and the last one busy, setting 2 removes none and the pool stays
                    // at 4.
                    while (this._readers.Count > this._max_reader && this._frees.Count > this._max_reader)
                    {
                        int lastIdx = this._readers.Count - 1;
                        if (lastIdx < 0)
                        {
                            break;
                        }

                        if (!this._frees[lastIdx].Get())
                        {
                            break;
                        } 

                        this._readers.RemoveAt(lastIdx);
                        this._frees.RemoveAt(lastIdx);
                    }
                }
            }
            get
            {
                return this._max_reader;
            }
        }

    }
}
