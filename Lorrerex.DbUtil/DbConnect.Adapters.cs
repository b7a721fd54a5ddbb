namespace Lorrerex.DbUtil
{
    public partial class DbConnect
    {
        /// <summary>
        /// The marker in front of a parameter name holding a number (CYCLE = @CYCLE): the engine's
        /// parameter syntax, as for any other parameter.
        /// </summary>
        public string GetsIntTypeSyntax()
        {
            return GetParamSyntax();
        }
    }
}
