/*
 * Static fan-out that forwards each Debug, Warning or Error message to every registered logger in
 * registration order, skipping null entries.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace Signaling.Shared
{
    public static class SignalingLog
    {
        private static readonly List<ISignalingLogger> Instances = new List<ISignalingLogger>();

        /// <summary>
        /// Duplicates are not checked, so a logger added twice writes each message twice.
        /// </summary>
        public static void AddInstance(ISignalingLogger value)
        {
            Instances.Add(value);
        }

        /// <summary>
        /// List.Remove drops only the first match, so one call undoes one AddInstance.
        /// </summary>
        public static void RemoveInstance(ISignalingLogger value)
        {
            if (Instances.Contains(value))
            {
                Instances.Remove(value);
            }
        }

        public static void Debug(string message)
        {
            Instances.ForEach
            (
                i => i?.Debug(message)
            );
        }

        public static void Warning(string message)
        {
            Instances.ForEach
            (
                i => i?.Warning(message)
            );
        }

        public static void Error(string message)
        {
            Instances.ForEach
            (
                i => i?.Error(message)
            );
        }
    }
}
