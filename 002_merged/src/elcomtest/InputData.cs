namespace elcomtest
{
	/// <summary>Input data.</summary> 
	public class InputData
	{
        /// <summary>
        /// Both values are set only by the constructor.
        /// </summary>
        public readonly string Top, Bottom;

        public InputData(string top, string bottom) =>
            (Top, Bottom) = (top, bottom);		
	}
}
