/*
 * Times named steps in memory and appends the slow ones to a text file. LogNewTracer opens an
 * entry and FinishLastTracer closes the newest open one. Flush writes finished entries lasting
 * over 50 ms as quoted, semicolon-separated fields, then drops all finished entries, while open
 * ones wait for a later flush.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Quaretix.InShop.BusinessLayer
{
    class TracerItem
    {
        public System.DateTime StartTime;
        /// <summary>
        /// DateTime.MinValue marks an entry that is still running.
        /// </summary>
        public System.DateTime FinishTime = DateTime.MinValue;
        public string Description = string.Empty;
        public string Function = string.Empty;
        public string Ident = string.Empty;
        public bool Written = false;
    }
    class Tracer
    {
        string _FileName;
        List<TracerItem> tracers = new List<TracerItem>();
        public Tracer(string Filename)
        {
            _FileName = Filename;
            // The old file is deleted here, so the appending Flush calls hold output from this
            // instance only.
            if (File.Exists(_FileName))
            {
                    File.Delete(_FileName);
            }
        }

        /// <summary>
        /// Logs new tracer
        /// </summary>
        public void LogNewTracer(string Function, string Description, string ident)
        {
            TracerItem ti = new TracerItem();
            ti.StartTime = DateTime.Now;
            ti.Description = Description;
            ti.Function = Function;
            ti.Ident = ident;
            tracers.Add(ti);
        }

        public void FinishLastTracer()
        {
            // Scanning back from the end closes the newest unfinished entry, so nested steps close
            // inside-out: log A, log B, finish closes B, finish closes A.
            for (int i = tracers.Count - 1; i > -1 ; i--)
            {
                if (tracers[i].FinishTime == DateTime.MinValue)
                {
                    tracers[i].FinishTime = DateTime.Now;
                    return;
                }
            }
        }

        public void Flush()
        {
            using (StreamWriter w = new StreamWriter(_FileName, true))
            {
                for (int i = 0; i < tracers.Count; i++)
                {
                    if (tracers[i].FinishTime != DateTime.MinValue)
                    {
                        // The millisecond difference times 0.001 gives seconds, so 120 ms becomes
                        // 0.12.
                        double time = (TimeSpan.FromTicks(tracers[i].FinishTime.Ticks).TotalMilliseconds - TimeSpan.FromTicks(tracers[i].StartTime.Ticks).TotalMilliseconds) * 0.001;
                        if (time > 0.05)
                            w.WriteLine(string.Format("\"{0}\";\"{1}\";\"{2}\";\"{3}\"", tracers[i].Function, tracers[i].Description, tracers[i].Ident, time));
                        // Finished entries are marked even when they are too short to print, so
                        // the loop below removes them as well.
                        tracers[i].Written = true;
                    }
                }
                w.Close();
            }
            for (int i = tracers.Count - 1; i >= 0; i--)
            {
                if (tracers[i].Written)
                    tracers.RemoveAt(i);
            }
        }
    }
}
