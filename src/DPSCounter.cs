/// <summary>
/// Keeps a fixed-size ring buffer of the latest samples and exposes their total as Sum, which is
/// recomputed over the whole buffer on each Add.
/// </summary>
public class DPSCounter
{
    protected double[] dataArray;
    protected int size;
    protected int count;

    public DPSCounter(int sampleSize)
    {
        size = sampleSize;
        dataArray = new double[sampleSize];
        count = 0;
    }

    public double Sum { get; private set; }

    public void Add(double newData)
    {
        // Wraps the write index so the oldest slot is overwritten. With a size of 3, the fourth
        // Add writes slot 0. The size must be positive for this modulo.
        count %= size;

        dataArray[count] = newData;

        ++count;

        Precise();
    }

    public void Precise()
    {
        Sum = 0;
        // Unfilled slots stay zero, so before the buffer fills, Sum is the total of the samples
        // added so far.
        for(int i = 0; i < size; i++)
        {
            Sum += dataArray[i];
        }
    }
}
