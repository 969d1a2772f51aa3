/*
 * An object whose finished work waits while the storage is full.
 */
public interface IStuckWithFullStorageObject
{
    bool StuckWithFullStorage { get; set; }
}
