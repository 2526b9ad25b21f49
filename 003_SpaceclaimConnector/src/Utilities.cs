using System;


namespace Melmedex.MaterialDesigner.Connector
{
    public class Utilities
    {
        /// <summary>
        /// Function to retrieve Workbench Root directory from environment variable.
        /// </summary>
        public static string GetAwpRootDirectory()
        {
            // The variable name carries the integer version, e.g. "AWP_ROOT222"; null is returned
            // when it is not set.
            return Environment.GetEnvironmentVariable("AWP_ROOT" + GetMelmedexVersion());
        }

        /// <summary>
        /// Function that provides the MELMEDEX version as an integer.
        /// </summary>
        /// <returns>MELMEDEX version.</returns>
        public static int GetMelmedexVersion()
        {
            // Must stay in step with the major and minor values: 22 and 2 give 222.
            return 222;

        }

        public static string GetMelmedexVersionString()
        {
            // Yields "22.2" from the current major and minor values.
            return GetMajorMelmedexVersion() + "." + GetMinorMelmedexVersion();
        }

        /// <summary>
        /// Function that provides the major MELMEDEX version.
        /// </summary>
        /// <returns>Major MELMEDEX version.</returns>
        public static int GetMajorMelmedexVersion()
        {
            return 22;
        }

        /// <summary>
        /// Function that provides the minor MELMEDEX version.
        /// </summary>
        /// <returns>Minor MELMEDEX version</returns>
        public static int GetMinorMelmedexVersion()
        {
            return 2;
        }
    }
}
