using System;
using Microsoft.Extensions.Logging;

namespace PELDEBEX.Utils.Common
{
        /// <summary>
        /// Hands out the program's loggers, which write to standard error so that a window capturing
        /// standard output never captures the log.
        /// </summary>
        public static class AppLogger
        {
                private static readonly ILoggerFactory Factory = LoggerFactory.Create(builder =>
                        builder.AddConsole(options => options.LogToStandardErrorThreshold = LogLevel.Trace));

                public static ILogger CreateLogger(Type type)
                {
                        return Factory.CreateLogger(type);
                }
        }
}
