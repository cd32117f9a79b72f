/*
 * Base defaults: nothing can be upgraded, and the upgrade sum is zero.
 */
using UnityEngine;

public class ObjectController : RootObject {
    public virtual bool CanBeUpgrade(string keyUpgrade) {
        return false;
    }

    public virtual int GetSumUpgrade() {
        return 0;
    }
}
