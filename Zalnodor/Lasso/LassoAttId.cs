namespace Zalnodor.Lasso
{
    /// <summary>
    /// LASSOの情報を持つ属性のATT_ID
    /// </summary>
    public enum LassoAttId
    {
        AMG = 1004,
    }
}
