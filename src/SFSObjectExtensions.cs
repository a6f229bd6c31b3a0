/*
 * Extension methods that read a nested SFS object by key from an object, or by index from an
 * array. They return a new empty SFSObject instead of null, so callers can read from the result
 * without null checks.
 */
using Sfs2X.Entities.Data;

public static class SFSObjectExtensions
{
    public static ISFSObject GetSFSObjectSafely(this ISFSObject value, string key)
    {
        ISFSObject result = value.GetSFSObject(key);

        if (result == null) {
            result = new SFSObject();
        }

        return result;
    }
    
    public static ISFSObject GetSFSObjectSafely(this ISFSArray value, int key)
    {
        ISFSObject result = value.GetSFSObject(key);
        
        if (result == null) {
            result = new SFSObject();
        }
        
        return result;
    }
}
