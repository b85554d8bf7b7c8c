/*
 * Keeps the most recent entries in a fixed-capacity ring. Add overwrites the oldest slot once the
 * buffer is full, and GetAt and SetAt address entries by age, with index 0 being the oldest entry
 * still held. writePos, totalWritePos and readOffset together map that logical index to a physical
 * slot. The Size setter rebuilds the array so that the newest entries survive a resize.
 */
namespace MilaVia.Classes
{
  public class MMCustomMessagesLogBuffer
  {
    private const int defaultSize = 1000;
    private object[] buffer = new object[defaultSize];    
    private int writePos = 0;
    private int totalWritePos = 0;
    private int readOffset = 0;
    private int size = defaultSize;
    /// <summary>
    /// String literals are interned, so every instance of this class locks on the same object.
    /// </summary>
    private object bMutex = "CustomMessagesLogBufferMutex";

    public MMCustomMessagesLogBuffer()
    {
    }

    public MMCustomMessagesLogBuffer(int size)
    {
      Size = size;
    }

    public void Add(object o)
    {
      lock (bMutex)
      {
        buffer[writePos] = o;
        writePos = (writePos + 1) % size;
        totalWritePos++;
        // Once the ring has wrapped, the oldest entry sits at the next write slot. Example with
        // size 3 after adding a, b, c, d: the slots hold d, b, c, totalWritePos is 4 and
        // readOffset is 1, so GetAt(0) is b and GetAt(2) is d.
        if (totalWritePos > size)
          readOffset = totalWritePos % size;
        else
          readOffset = 0;
      }
    }

    public object GetAt(int index)
    {
      lock (bMutex)
      {
        if (index >= 0 && index < size)
        {
          index = (index + readOffset) % size;
          if (index < size)
            return buffer[index];
        }
        return null;
      }
    }

    public void SetAt(int index, object value)
    {
      lock (bMutex)
      {
        if (index >= 0 && index < size)
        {
          index = (index + readOffset) % size;
          if (index < size)
            buffer[index] = value;
        }
      }
    }

    public void Clear()
    {
      lock (bMutex)
      {
        for (int index = 0; index < size; index++)
          buffer[index] = null;
        writePos = 0;
        totalWritePos = 0;
        readOffset = 0;
      }
    }

    public int Size
    {
      get { return size; }
      set
      {
        lock (bMutex)
        {
          int newSize = value;
          // Zero or negative sizes are ignored and leave the buffer unchanged.
          if (newSize <= 0)
            return;
          if (newSize != size)
          {
            object[] newBuffer = new object[newSize];
            int newWritePos = 0;
            int newTotalWritePos = 0;
            if (buffer != null)
            {
              if (newSize >= size)
              {
                // Growing copies the held entries oldest first to the start of the new array,
                // which is why readOffset can be reset to 0.
                for (int i = 0; i < newSize; i++)
                  if (i < size && i < totalWritePos)
                  {
                    newBuffer[i] = GetAt(i);
                    newTotalWritePos++;
                    newWritePos = (newWritePos + 1) % newSize;
                  }
                  else
                    newBuffer[i] = null;
              }
              else
              {
                int newIndex = 0;
                // Shrinking keeps only the newest newSize entries, and entry number k lives in
                // slot k % size. Example: size 5, totalWritePos 7, new size 3 copies entries 4, 5,
                // 6 from slots 4, 0, 1.
                int indexInOldBuffer = totalWritePos - newSize;
                if (indexInOldBuffer < 0)
                  indexInOldBuffer = 0;
                while (newIndex < newSize && indexInOldBuffer < totalWritePos)
                {
                  int oldIndex = indexInOldBuffer % size;
                  newBuffer[newIndex] = buffer[oldIndex];
                  newIndex++;
                  indexInOldBuffer++;
                  newWritePos = (newWritePos + 1) % newSize;
                  newTotalWritePos++;
                }
              }
            }
            buffer = newBuffer;
            writePos = newWritePos;
            totalWritePos = newTotalWritePos;
            readOffset = 0;
          }
          size = newSize;
        }
      }
    }
  }
}
