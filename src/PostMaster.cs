/*
 * Filters and colours console messages by priority: a message is written only if its priority is
 * at or above a shared static filter, and its text is wrapped in a rich-text colour tag chosen by
 * that priority.
 */
using UnityEngine;

public class PostMaster
{
    /// <summary>
    /// Comparisons use this declaration order, so debug is lowest and critical highest.
    /// </summary>
    public enum Priority { debug, normal, important, critical }
    /// <summary>
    /// Defaults to normal, so debug messages stay hidden until the filter is lowered.
    /// </summary>
    static Priority PriorityFilter = Priority.normal;
    public static void SetPriorityFilter(Priority FilterLevel)
    {
        PriorityFilter = FilterLevel;
    }

    public static void Log(string message, Priority msgPriority = Priority.normal)
    {
        if (msgPriority >= PriorityFilter)
            Debug.Log(GenerateColourString(msgPriority, message));
    }

    public static void LogWarning(string message, Priority msgPriority = Priority.normal)
    {
        if (msgPriority >= PriorityFilter)
            Debug.LogWarning(GenerateColourString(msgPriority, message));
    }

    public static void LogError(string message, Priority msgPriority = Priority.normal)
    {
        if (msgPriority >= PriorityFilter)
            Debug.LogError(GenerateColourString(msgPriority, message));
    }

    static string GenerateColourString(Priority FilterLevel, string message)
    {
        // normal has no case below and keeps white.
        string colorTag = "<color=white>";
        switch (FilterLevel)
        {
            case Priority.important:
                colorTag = "<color=yellow>";
                break;
            case Priority.critical:
                colorTag = "<color=orange>";
                break;
            case Priority.debug:
                colorTag = "<color=cyan>";
                break;
        }
        return string.Format("{0}{1}</color>", colorTag, message);
    }
}
