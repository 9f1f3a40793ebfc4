/*
 * Logging calls by level, each taking a tag and a message, with an optional exception at the error
 * and warning levels; every body is empty, so calls have no effect.
 */
using System;

namespace Renrotix.Nucleo.Utilidades
{
    public static class Log
    {
        public static void e(string tag, string msg) { }

        /// <summary>
        /// The exception is discarded along with the tag and message.
        /// </summary>
        public static void e(string tag, string msg, Exception e) { }

        public static void w(string tag, string msg) { }

        public static void w(string tag, string msg, Exception e) { }

        public static void i(string tag, string msg) { }

        public static void d(string tag, string msg) { }

        public static void v(string tag, string msg) { }
    }
}
