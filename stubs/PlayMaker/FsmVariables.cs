// Stand-in for PlayMaker's FSM variables (HutongGames.PlayMaker): named values kept by an FSM.
namespace HutongGames.PlayMaker
{
    public class NamedVariable
    {
        public NamedVariable()
        {
            Name = string.Empty;
        }

        public NamedVariable(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }

    public class FsmFloat : NamedVariable
    {
        public FsmFloat()
        {
        }

        public FsmFloat(string name) : base(name)
        {
        }

        public float Value { get; set; }
    }

    /// <summary>
    /// Only float variables are kept here; PlayMaker's FsmVariables also holds ints, bools,
    /// strings, vectors and other kinds.
    /// </summary>
    public class FsmVariables
    {
        private FsmFloat[] floatVariables = new FsmFloat[0];

        public FsmFloat[] FloatVariables
        {
            get { return floatVariables; }
            set { floatVariables = value ?? new FsmFloat[0]; }
        }

        public FsmFloat FindFsmFloat(string name)
        {
            foreach (FsmFloat variable in floatVariables)
            {
                if (variable.Name == name)
                {
                    return variable;
                }
            }
            return null;
        }
    }
}
