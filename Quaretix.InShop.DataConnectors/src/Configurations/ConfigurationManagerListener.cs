namespace Quaretix.InShop.DataConnectors.Configurations {
	/// <summary>
	/// Saves the configuration when a run (import or export) completes, so settings a run changes
	/// (its preferences) are kept for the next one.
	/// </summary>
	public class ConfigurationManagerListener : IDataConnectorListener {
		private readonly Configuration _configuration;

		public ConfigurationManagerListener(Configuration configuration) {
			_configuration = configuration;
		}

		public void ExecuteBeginHandler(object sender, ExecutedBeginEventArgs e) { }

		public void ExecuteCompletedHandler(object sender, ExecutedCompletedEventArgs e) {
			if (e.IsExecuteCompleted && !string.IsNullOrEmpty(_configuration.Path)) ConfigurationManager.Save(_configuration);
		}

		public void ExecuteFailedHandler(object sender, ExecutedFailEventArgs e) { }
	}
}
