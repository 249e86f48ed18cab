namespace EasyView.WorkbookInfo
{
    /// <summary>
    /// Specifies whether the session maintained for multiple users or for one user only.
    /// In this context one user represents one user tab of the browser side AngularJS application. 
    /// </summary>
    public enum SessionMode
    {
        /// <summary>
        /// Default configuration, different users will share session resources.
        /// </summary>
        OneWorkbookForAllUsers = 0,
        /// <summary>
        /// Each user will have his/her own session resources. 
        /// This configuration supports user specific layer editing etc. but
        /// it consumes more memory.
        /// </summary>
        OneWorkbookPerUser = 1,
    }
}
