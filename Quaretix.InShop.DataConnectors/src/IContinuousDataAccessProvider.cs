using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using Quaretix.InShop.DataConnectors.Log;

namespace Quaretix.InShop.DataConnectors
{
    /// <summary>
    /// Представляет провайдер доступа к источнику данных, поддерживающий непрерывную запись и чтение данных
    /// </summary>
    public interface IContinuousDataAccessProvider
    {
        /// <summary>
        /// Поддерживает ли провайдер работу с элементами для записи данных
        /// </summary>
        bool ImplementXmlWriterElementOperations { get; }

        /// <summary>
        /// Возвращает интерфейс объекта для записи полученных данных
        /// </summary>       
        IXmlInshopDocumentWriter GetXmlWriter();

        /// <summary>
        /// Поддерживает ли провайдер работу с элементами для чтения данных
        /// </summary>
        bool ImplementXmlReaderElementOperations { get; }

        /// <summary>
        /// Возвращает интерфейс объекта для чтения данных
        /// </summary>      
        IXmlInshopDocumentReader GetXmlReader();

    }
}
