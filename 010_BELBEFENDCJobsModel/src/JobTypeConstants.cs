namespace BELBEFEN.DC.Jobs.Model
{
    /// <summary>
    /// Status codes as ints. Each access builds a new list, so changes to a returned list are not
    /// kept.
    /// </summary>
    public  class JobTypeConstants
    {
        public static List<int> FailedStates => new List<int> { 6, 5 };

        public static List<int> ReadyStates => new List<int> { 1, 2 };

        public static int Processing => 3;

        public static int Completed => 4;
    }
}
