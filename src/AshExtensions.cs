/*
 * Writes a debug log line prefixed by the caller's string form and a colon.
 */
using UnityEngine;

public static class AshExtensions
{
    public static void log(this object caller, string message)
    {
        Debug.Log(caller + ": " + message);
    }
}
