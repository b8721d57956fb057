using System.Collections.Generic;

public static class ListExtensions
{
    public static void Swap<T>(this IList<T> list, int i, int j)
    {
        T tmp = list[i];
        list[i] = list[j];
        list[j] = tmp;
    }

    /// <summary>
    /// Moves the item one place toward the start; at the start it stays.
    /// </summary>
    public static void MoveUp<T>(this IList<T> list, T item)
    {
        int i = list.IndexOf(item);
        if (i > 0)
            list.Swap(i, i - 1);
    }

    /// <summary>
    /// Moves the item one place toward the end; at the end it stays.
    /// </summary>
    public static void MoveDown<T>(this IList<T> list, T item)
    {
        int i = list.IndexOf(item);
        if (i >= 0 && i < list.Count - 1)
            list.Swap(i, i + 1);
    }
}
