/// <summary>
/// Base integer attribute whose Val changes only through Add, Sub and Set. Any real change sets
/// IsDirty, which nothing here clears.
/// </summary>
public abstract class Attrib {

    public bool IsDirty { get; set; }

    private int mVal;
    public int Val {
        get { return mVal; }
        private set {
            if (mVal != value) {
                mVal = value;
                IsDirty = true;
            }
        }
    }

    protected Attrib() { }

    public virtual void Add(int addVal) {
        Val += addVal;
    }

    public virtual void Sub(int subVal) {
        Val -= subVal;
    }

    public virtual void Set(int val) {
        Val = val;
    }
}
