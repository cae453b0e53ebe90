namespace GestureRecognizer
{
    /// <summary>
    /// What GestureBehaviour recognized in a finished stroke: the name of the best matching
    /// template (e.g. "Thunder").
    /// </summary>
    public class Result
    {
        public Result(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
