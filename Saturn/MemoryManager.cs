using System;

namespace Saturn
{
    /// <summary>
    /// Gives back the memory the process no longer holds once the tray program is done with it.
    /// </summary>
    public static class MemoryManager
    {
        public static void ReduceMemory()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }
    }
}
