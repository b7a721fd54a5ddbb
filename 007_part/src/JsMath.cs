/*
 * Evaluates a JScript expression string and returns its value as a double. Eval builds a new
 * engine per call, pushes a stack frame holding the expression and the result as locals,
 * evaluates, then pops the frame in a finally block. Instances keep a separate, lazily created
 * engine through INeedEngine.
 */
using System;
using System.Reflection;
using Microsoft.JScript;
using Microsoft.JScript.Vsa;

[assembly: AssemblyVersion("0.0.0.0")]

[Serializable()] public class JsMath : INeedEngine
{
    /// <summary>
    /// Not serialized, so a deserialized instance starts with null and GetEngine creates a fresh
    /// engine.
    /// </summary>
    [NonSerialized]
    private VsaEngine engine;

    [JSFunction(JSFunctionAttributeEnum.HasStackFrame)]
    public static double Eval(string expression)
    {
        double sum = 0;
        StackFrame sf;
        VsaEngine scriptEngine = VsaEngine.CreateEngineWithType(typeof(JsMath).TypeHandle);
        // Slot 0 holds the expression and slot 1 the return value, matching the localVars indices
        // used below.
        StackFrame.PushStackFrameForStaticMethod(typeof(JsMath).TypeHandle,
                                                 new JSLocalField[] {
                                                     new JSLocalField("expression", typeof(string).TypeHandle, 0),
                                                     new JSLocalField("return value", typeof(double).TypeHandle, 1) },
                                                 scriptEngine);
        try
        {
            sf = (StackFrame)scriptEngine.ScriptObjectStackTop();
            sf.localVars[0] = expression;
            sf.localVars[1] = sum;

            // The result is converted under JScript rules, so evaluating "2*3" yields 6.
            double result = Microsoft.JScript.Convert.ToNumber(Microsoft.JScript.Eval.JScriptEvaluate(expression, null, scriptEngine));
            sf = (StackFrame)scriptEngine.ScriptObjectStackTop();
            expression = Microsoft.JScript.Convert.ToString(sf.localVars[0], true);
            sum = Microsoft.JScript.Convert.ToNumber(sf.localVars[1]);
            sum = result;

            sf = (StackFrame)scriptEngine.ScriptObjectStackTop();
            sf.localVars[0] = expression;
            sf.localVars[1] = sum;
        }
        finally
        {
            // Runs even when evaluation throws, so the pushed frame is removed.
            scriptEngine.PopScriptObject();
        }
        return sum;
    }

    VsaEngine INeedEngine.GetEngine()
    {
        // Created on the first call and reused afterwards, unless SetEngine replaces it.
        if (engine == null)
        {
            engine = VsaEngine.CreateEngineWithType(typeof(JsMath).TypeHandle);
        }
        return engine;
    }

    void INeedEngine.SetEngine(VsaEngine value)
    {
        engine = value;
    }
}
