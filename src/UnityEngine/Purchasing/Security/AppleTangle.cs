/*
 * Keeps a fixed byte payload, stored as Base64 text, together with an integer array and an integer
 * key. When Data is called, it returns the result of passing all three to a static helper. Data
 * first checks IsPopulated and returns null when that flag is false.
 */
using System;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing.Security {
    public class AppleTangle
    {
        public static byte[] Data() {
        	// IsPopulated is a readonly field initialized to true, so the null branch is not taken
        	// as written.
        	if (!IsPopulated) {
        	    return null;
            }
            return Obfuscator.DeObfuscate(data, order, key);
        }
        /// <summary>
        /// FromBase64String runs once during static initialization; invalid text would throw there
        /// and surface as a TypeInitializationException on first use of the class.
        /// </summary>
        private static byte[] data = System.Convert.FromBase64String("R1tcQVpHSgIlAyc1MGY3MCA+ckMcA7LwNTsYNTI2NjQxMQOyhSmygHrrRawAJ1aSRKf6HjEwMjMykLEyQ19WE2FcXEcTcHIDLSQ+AwUDBwGmrUk/l3S4aOclBAD49zx+/Sda4kkDsTJFAz01MGYuPDIyzDc3MDEyYVZfWlJdUFYTXF0TR1taQBNQVkE8rg7AGHobKfvN/YaKPeptL+X4DkNfVhNwVkFHWlVaUFJHWlxdE3JGBgECBwMABWkkPgAGAwEDCgECBwMlAyc1MGY3MCA+ckNDX1YTYVxcR0daVVpQUkdWE1FKE1JdShNDUkFHNN9OCrC4YBPgC/eCjKl8OVjMGM/qBUzytGbqlKqKAXHI6+ZCrU2SYXZNLH9YY6VyuvdHUTgjsHK0ALmysTIzNToZtXu1xFBXNjIDssEDGTUsougtdGPYNt5tSrce2AWRZH9m3yy2sLYoqg50BMGaqHO9H+eCoyHrNTBmLj03JTcnGONadKdFOs3HWL5aVVpQUkdaXF0TckZHW1xBWkdKAoQojqBxFyEZ9DwuhX6vbVD7eLMkjcdAqN3hVzz4SnwH65ENykvMWPuGCZ7HPD0zoTiCEiUdR+YPPuhRJR1zlcR0fkw7bQMsNTBmLhA3KwMlNjMwsTI8MwOxMjkxsTIyM9eimjpUvDuHE8T4nx8TXEOFDDIDv4Rw/Dc1IDFmYAIgAyI1MGY3OSA5ckNDTHKbq8ri+VWvF1gi45CI1ygZ8CxERB1SQ0NfVh1QXF4cUkNDX1ZQUj41Ohm1e7XEPjIyNjYzMLEyMjNvA7E3iAOxMJCTMDEyMTEyMQM+NToABWkDUQI4Azo1MGY3NSAxZmACIAMiNTBmNzkgOXJDQ19WE3pdUB0CX1YTel1QHQIVAxc1MGY3OCAuckOCA2vfaTcBv1uAvC7tVkDMVG1Wjx8TUFZBR1pVWlBSR1YTQ1xfWlBKUV9WE0BHUl1XUkFXE0dWQV5AE1Kb700RBvkW5uo85VjnkRcQIsSSnxfR2OKEQ+w8dtIU+cJeS97UhiQkBap/HkuE3r+o78BEqMFF4UQDfPKYkEKhdGBm8pwccoDLyNBD/tWQfzsYNTI2NjQxMiUtW0dHQ0AJHBxE81AARMQJNB9l2Ok8Ej3piUAqfIY1Azw1MGYuIDIyzDc2AzAyMswDLhm1e7XEPjIyNjYzA1ECOAM6NTBmFQMXNTBmNzggLnJDQ19WE3BWQUc7bQOxMiI1MGYuEzexMjsDsTI3A0FSUEdaUFYTQEdSR1ZeVl1HQB0DXVcTUFxdV1pHWlxdQBNcVRNGQFYTUl1XE1BWQUdaVVpQUkdaXF0TQ7MnGONadKdFOs3HWL4dc5XEdH5ME3ByA7EyEQM+NToZtXu1xD4yMjL6KkHGbj3mTGyowRYwiWa8fm4+wkoTUkBARl5WQBNSUFBWQ0dSXVBWvECyU/UoaDocoYHLd3vDUwutJsYOFVQTuQBZxD6x/O3YkBzKYFloV7gquu3KeF/GNJgRAzHbKw3LYzrgapQ2Ok8kc2UiLUfghLgQCHSQ5lwTXFUTR1tWE0dbVl0TUkNDX1pQUlcGECZ4JmougKfExa+t/GOJ8mtjY5m55unXz+M6NASDRkYS");
        /// <summary>
        /// order and key are private and are used only as arguments alongside data in Data.
        /// </summary>
        private static int[] order = new int[] { 5,37,27,6,18,28,38,22,18,22,12,39,51,58,25,34,34,49,30,39,59,50,23,31,25,50,27,49,36,47,36,36,36,38,49,44,42,54,53,48,50,44,57,47,54,51,53,53,53,51,57,58,53,57,55,56,58,57,58,59,60 };
        private static int key = 51;

        /// <summary>
        /// Readonly, so its value is fixed once static initialization finishes.
        /// </summary>
        public static readonly bool IsPopulated = true;
    }
}
