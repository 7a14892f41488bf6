namespace Stores
{
    /// <summary>
    /// The one entry to the store services.
    /// </summary>
    public class ServiceManager
    {
        private static ServiceManager instance;

        public static ServiceManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ServiceManager();
                }
                return instance;
            }
        }
    }
}
