
/*
 * Lets an object hand out the WkVersion that describes it.
 */
namespace JalreRio {
    public interface WkVersionable {
        WkVersion GetVersion();
    }
}
