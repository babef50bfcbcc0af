/*
 * Holds one value of any type behind a private generic wrapper and returns it only when asked for
 * with exactly the type argument it was stored with.
 */
using System;

public class MixedValue {
    interface IMixedValue {
        Type GetValueType();
    }

    class MixedValueImpl<T> : IMixedValue {
        public T Value = default(T);

        public Type GetValueType() {
            return typeof(T);
        }
    }

    IMixedValue mValue;

    public Type GetValueType() {
        if (mValue == null) {
            return null;
        }

        return mValue.GetValueType();
    }

    public T GetValue<T>() {
        // Matching uses the generic argument given to SetValue, not the runtime type.
        // SetValue<object>("a") then GetValue<string>() returns null, and SetValue<int> then
        // GetValue<long> returns 0.
        if (mValue == null || mValue.GetValueType() != typeof(T)) {
            return default(T);
        }

        MixedValueImpl<T> impl = mValue as MixedValueImpl<T>;
        if (impl == null) {
            return default(T);
        }
        return impl.Value;
    }

    public void SetValue<T>(T value) {
        MixedValueImpl<T> impl = new MixedValueImpl<T>();
        impl.Value = value;
        mValue = impl;
    }

    public static MixedValue NewMixedValue<T>(T value) {
        MixedValue ret = new MixedValue();
        ret.SetValue<T>(value);
        return ret;
    }
}
