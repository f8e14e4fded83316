// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredTypes: structs that hold their value (not hidden in memory here), converting to and from the plain type, so the plain type's operators apply.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        readonly int value;

        ObscuredInt(int value) { this.value = value; }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }

        public static implicit operator int(ObscuredInt value) { return value.value; }

        public override string ToString() { return value.ToString(); }
    }

    public struct ObscuredLong
    {
        readonly long value;

        ObscuredLong(long value) { this.value = value; }

        public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }

        public static implicit operator long(ObscuredLong value) { return value.value; }

        public override string ToString() { return value.ToString(); }
    }

    public struct ObscuredDouble
    {
        readonly double value;

        ObscuredDouble(double value) { this.value = value; }

        public static implicit operator ObscuredDouble(double value) { return new ObscuredDouble(value); }

        public static implicit operator double(ObscuredDouble value) { return value.value; }

        public override string ToString() { return value.ToString(); }
    }
}
