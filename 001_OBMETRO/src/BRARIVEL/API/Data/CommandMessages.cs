using System;

namespace OBMETRO.BRARIVEL.API.Data
{
    internal static class CommandMessages
    {
        /// <summary>
        /// Words that only the read's error texts hold ("Error No Data...", "...is NOT a valid...",
        /// "...does not meet...", "...contains no data...", "Failed ..."). The normal end text
        /// "Reading done. Remove card when ready" holds none.
        /// </summary>
        private static readonly string[] ERROR_WORDS = new string[] { "error", "fail", " not ", "no data" };

        public static bool IsMessageAnError(string message)
        {
            if (String.IsNullOrEmpty(message))
                return false;

            string lower = message.ToLowerInvariant();
            foreach (string word in ERROR_WORDS)
            {
                if (lower.Contains(word))
                    return true;
            }
            return false;
        }
    }
}
