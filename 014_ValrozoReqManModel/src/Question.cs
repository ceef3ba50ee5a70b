namespace Valrozo.ReqMan.Model
{
    /// <summary>
    /// A question of an extract, shown when questions are assessed.
    /// </summary>
    public class Question : DocumentPartBase
    {
    }
}
