/// <summary>
/// Contract for a T collection with count, settable max, and lowest-priority removal.
/// </summary>
public interface PriorityCacheManager<T>
{
    bool empty { get; }
    int count { get; }
    int max { get; set; }
    bool Add(T t);
    T RemoveLowestPriority();
    void Clear();
}
