using System.Threading.Tasks;

namespace Quaretix.InShop.BusinessLayer
{
    public partial class BusinessCore
    {
        /// <summary>
        /// Logs a message without description (see LogToDB(string, string)).
        /// </summary>
        public void LogToDB(string Message)
        {
            LogToDB(Message, string.Empty);
        }

        /// <summary>
        /// The level, with texts in the active language when there is one.
        /// </summary>
        public Level GetLevel(int IDLevel)
        {
            return GetLevel(IDLevel, ActiveLanguage != null);
        }

        public Task LogToDBAsync(string Message)
        {
            return LogToDBAsync(Message, string.Empty);
        }
    }
}
