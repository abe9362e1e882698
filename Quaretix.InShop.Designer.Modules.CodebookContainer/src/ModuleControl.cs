/*
 * Hosts the codebook editors and caches every codebook it creates for the control's lifetime, so
 * returning to one keeps its state. Each Show* method looks up a codebook by type and context; on
 * first use it creates the codebook, lets CodebookHelper set it up on this control, and caches it.
 * It then activates the codebook, making it the only visible one. Data is reloaded either for all
 * codebooks at once or for one codebook chosen by name. Setting RefreshRequired postpones the full
 * reload until the next activation. Creation reads InstanceInfo.Infrastructure and Invoker, so
 * InitInfrastructure must have run first.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Codebooks.GDPR;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules {
	public class ModuleControl : UserControl {
		/// <summary>
		/// Every codebook created so far. Nothing here ever removes an entry.
		/// </summary>
		private CodebookList codebooks;
		/// <summary>
		/// The codebook last passed to ActivateCodebook. It stays null until the first Show* call.
		/// </summary>
		private BaseCodebook activeCodebook;

		/// <summary>
		/// Pairs a codebook with a context string so one type can be cached once per context. A
		/// null context is stored as empty so that later lookups match it.
		/// </summary>
		internal class CodebookHolder {
			public BaseCodebook Codebook;
			public string Context;

			public CodebookHolder(BaseCodebook codebook) {
				Codebook = codebook;
				Context = string.Empty;
			}

			public CodebookHolder(BaseCodebook codebook, string context) {
				Codebook = codebook;
				Context = context ?? string.Empty;
			}
		}

		/// <summary>
		/// Adds overloads that wrap a codebook in a holder. The one-argument form stores the empty
		/// context that the typed Show* methods look up.
		/// </summary>
		internal class CodebookList : List<CodebookHolder> {
			public void Add(BaseCodebook codebook) {
				Add(new CodebookHolder(codebook));
			}

			public void Add(BaseCodebook codebook, string context) {
				Add(new CodebookHolder(codebook, context));
			}
		}


		/// <summary>
		/// When true, the next activation reloads every cached codebook first. RefreshAllCodebooks
		/// then resets it to false.
		/// </summary>
		private bool _refreshRequired = false;

		private System.ComponentModel.IContainer components = null;

		public ModuleControl() {
			InitializeComponent();

			codebooks = new CodebookList();
		}

		public void LoadSettings() {
		}

		/// <summary>
		/// Writes each cached codebook's grid layout. A codebook never shown has no entry here, so
		/// nothing is saved for it.
		/// </summary>
		public void SaveSettings() {
			//ukonceni prace jednotlivych stromu ciselniku
			if (codebooks != null)
				foreach (CodebookHolder holder in codebooks)
					holder.Codebook.DataGrid.GridDefinition.SaveDefinition();
		}


		BaseCodebook FindCodebook(Type codebookType) {
			return FindCodebook(codebookType, string.Empty);
		}

		/// <summary>
		/// Linear search that returns the first holder whose type's full name and exact context
		/// both match, or null. Because null is turned into empty first, passing null or "" finds
		/// the same entry.
		/// </summary>
		BaseCodebook FindCodebook(Type codebookType, string context) {
			BaseCodebook result = null;

			if (context == null)
				context = string.Empty;

			foreach (CodebookHolder holder in codebooks)
				if (holder.Codebook.GetType().FullName.CompareTo(codebookType.FullName) == 0 && holder.Context == context) {
					result = holder.Codebook;
					break;
				}

			return result;
		}

		public bool RefreshRequired {
			get {
				return _refreshRequired;
			}
			set {
				_refreshRequired = value;
			}
		}

		/// <summary>
		/// Activates under the empty context used by the typed Show* methods.
		/// </summary>
		void ActivateCodebook(BaseCodebook codebook) {
			ActivateCodebook(codebook, string.Empty);
		}

		/// <summary>
		/// The pending full refresh runs before visibility changes, so the codebook about to appear
		/// already holds fresh data. The loop then sets Visible true only for the holder matching
		/// both codebook and context. For example, activating Currencies while Countries is shown
		/// hides Countries. Finally the new active codebook's grid is redrawn.
		/// </summary>
		void ActivateCodebook(BaseCodebook codebook, string context) {
			if (context == null)
				context = string.Empty;

			if (_refreshRequired)
				RefreshAllCodebooks();

			foreach (CodebookHolder holder in codebooks)
				holder.Codebook.Visible = (holder.Codebook == codebook && holder.Context == context);

			activeCodebook = codebook;
			activeCodebook.RefreshGrid();
		}

		/// <summary>
		/// Find-or-create pattern that every typed Show* method repeats. A second call finds the
		/// cached instance and skips straight to activation.
		/// </summary>
		public void ShowLanguagesCodebook() {
			BaseCodebook langCodebook = FindCodebook(typeof(LanguagesCodebook));

			if (langCodebook == null) {
				langCodebook = new LanguagesCodebook();
				CodebookHelper.InstantiateCodebook(this, true, langCodebook, InstanceInfo.Infrastructure, InstanceInfo.Invoker);

				codebooks.Add(langCodebook);
			}

			if (langCodebook != null)
				ActivateCodebook(langCodebook);
		}

		/// <summary>
		/// Same sequence as ShowLanguagesCodebook, for CountriesCodebook.
		/// </summary>
		public void ShowCountriesCodebook() {
			BaseCodebook countryCodebook = FindCodebook(typeof(CountriesCodebook));

			if (countryCodebook == null) {
				countryCodebook = new CountriesCodebook();
				CodebookHelper.InstantiateCodebook(this, true, countryCodebook, InstanceInfo.Infrastructure, InstanceInfo.Invoker);

				codebooks.Add(countryCodebook);
			}

			if (countryCodebook != null)
				ActivateCodebook(countryCodebook);
		}

		public void ShowCurrenciesCodebook() {
			BaseCodebook currencyCodebook = FindCodebook(typeof(CurrenciesCodebook));

			if (currencyCodebook == null) {
				currencyCodebook = new CurrenciesCodebook();
				CodebookHelper.InstantiateCodebook(this, true, currencyCodebook, InstanceInfo.Infrastructure, InstanceInfo.Invoker);

				codebooks.Add(currencyCodebook);
			}

			if (currencyCodebook != null)
				ActivateCodebook(currencyCodebook);
		}

		public void ShowSuppliersCodebook() {
			BaseCodebook suppCodebook = FindCodebook(typeof(SuppliersCodebook));

			if (suppCodebook == null) {
				suppCodebook = new SuppliersCodebook();
				CodebookHelper.InstantiateCodebook(this, true, suppCodebook, InstanceInfo.Infrastructure, InstanceInfo.Invoker);

				codebooks.Add(suppCodebook);
			}

			if (suppCodebook != null)
				ActivateCodebook(suppCodebook);
		}

		public void ShowManufacturersCodebook() {
			BaseCodebook manCodebook = FindCodebook(typeof(ManufacturersCodebook));

			if (manCodebook == null) {
				manCodebook = new ManufacturersCodebook();
				CodebookHelper.InstantiateCodebook(this, true, manCodebook, InstanceInfo.Infrastructure, InstanceInfo.Invoker);

				codebooks.Add(manCodebook);
			}

			if (manCodebook != null)
				ActivateCodebook(manCodebook);
		}

		/// <summary>
		/// Same sequence, for PriceListsCodebook.
		/// </summary>
		public void ShowPriceListsCodebook() {
			BaseCodebook priceListCodebook = FindCodebook(typeof(PriceListsCodebook));

			if (priceListCodebook == null) {
				priceListCodebook = new PriceListsCodebook();
				CodebookHelper.InstantiateCodebook(this, true, priceListCodebook, InstanceInfo.Infrastructure, InstanceInfo.Invoker);

				codebooks.Add(priceListCodebook);
			}

			if (priceListCodebook != null)
				ActivateCodebook(priceListCodebook);
		}

		public void ShowVATRatesCodebook() {
			BaseCodebook vatRatesCodebook = FindCodebook(typeof(VATRatesCodebook));

			if (vatRatesCodebook == null) {
				vatRatesCodebook = new VATRatesCodebook();
				CodebookHelper.InstantiateCodebook(this, true, vatRatesCodebook, InstanceInfo.Infrastructure, InstanceInfo.Invoker);

				codebooks.Add(vatRatesCodebook);
			}

			if (vatRatesCodebook != null)
				ActivateCodebook(vatRatesCodebook);
		}

		public void ShowAccountGroupsCodebook() {
			BaseCodebook accountGroupCodebook = FindCodebook(typeof(AccountGroupsCodebook));

			if (accountGroupCodebook == null) {
				accountGroupCodebook = new AccountGroupsCodebook();
				CodebookHelper.InstantiateCodebook(this, true, accountGroupCodebook, InstanceInfo.Infrastructure, InstanceInfo.Invoker);

				codebooks.Add(accountGroupCodebook);
			}

			if (accountGroupCodebook != null)
				ActivateCodebook(accountGroupCodebook);
		}

		public void ShowDeliveryMethodsCodebook() {
			BaseCodebook deliveryMethodsCodebook = FindCodebook(typeof(DeliveryMethodsCodebook));

			if (deliveryMethodsCodebook == null) {
				deliveryMethodsCodebook = new DeliveryMethodsCodebook();
				CodebookHelper.InstantiateCodebook(this, true, deliveryMethodsCodebook, InstanceInfo.Infrastructure, InstanceInfo.Invoker);

				codebooks.Add(deliveryMethodsCodebook);
			}

			if (deliveryMethodsCodebook != null)
				ActivateCodebook(deliveryMethodsCodebook);
		}

		public void ShowPropertyGroupsCodebook() {
			BaseCodebook propertyGroupsCodebook = FindCodebook(typeof(PropertyGroupsCodebook));

			if (propertyGroupsCodebook == null) {
				propertyGroupsCodebook = new PropertyGroupsCodebook();
				CodebookHelper.InstantiateCodebook(this, true, propertyGroupsCodebook, InstanceInfo.Infrastructure, InstanceInfo.Invoker);

				codebooks.Add(propertyGroupsCodebook);
			}

			if (propertyGroupsCodebook != null)
				ActivateCodebook(propertyGroupsCodebook);
		}

		public void ShowPropertiesCodebook() {
			BaseCodebook propertiesCodebook = FindCodebook(typeof(PropertiesCodebook));

			if (propertiesCodebook == null) {
				propertiesCodebook = new PropertiesCodebook();
				CodebookHelper.InstantiateCodebook(this, true, propertiesCodebook, InstanceInfo.Infrastructure, InstanceInfo.Invoker);

				codebooks.Add(propertiesCodebook);
			}

			if (propertiesCodebook != null)
				ActivateCodebook(propertiesCodebook);
		}

		/// <summary>
		/// Same sequence, for StoreroomsCodebook.
		/// </summary>
		public void ShowStoreroomsCodebook() {
			BaseCodebook storeroomsCodebook = FindCodebook(typeof(StoreroomsCodebook));

			if (storeroomsCodebook == null) {
				storeroomsCodebook = new StoreroomsCodebook();
				CodebookHelper.InstantiateCodebook(this, true, storeroomsCodebook, InstanceInfo.Infrastructure, InstanceInfo.Invoker);

				codebooks.Add(storeroomsCodebook);
			}

			if (storeroomsCodebook != null)
				ActivateCodebook(storeroomsCodebook);
		}

		public void ShowComponentGroupsCodebook() {
			BaseCodebook compGroupsCodebook = FindCodebook(typeof(ComponentGroupsCodebook));

			if (compGroupsCodebook == null) {
				compGroupsCodebook = new ComponentGroupsCodebook();
				CodebookHelper.InstantiateCodebook(this, true, compGroupsCodebook, InstanceInfo.Infrastructure, InstanceInfo.Invoker);

				codebooks.Add(compGroupsCodebook);
			}

			if (compGroupsCodebook != null)
				ActivateCodebook(compGroupsCodebook);
		}

		public void ShowPaymentsCodebook() {
			BaseCodebook comPaymentsCodebook = FindCodebook(typeof(PaymentsCodebook));

			if (comPaymentsCodebook == null) {
				comPaymentsCodebook = new PaymentsCodebook();
				CodebookHelper.InstantiateCodebook(this, true, comPaymentsCodebook, InstanceInfo.Infrastructure, InstanceInfo.Invoker);

				codebooks.Add(comPaymentsCodebook);
			}

			if (comPaymentsCodebook != null)
				ActivateCodebook(comPaymentsCodebook);
		}

		/// <summary>
		/// Names the GDPR type by its namespace. FindCodebook compares full type names, so the
		/// namespace is part of the match.
		/// </summary>
		public void ShowLegalTitlesCodebook() {
			BaseCodebook codebook = FindCodebook(typeof(Codebooks.GDPR.LegalTitleCodebook));

			if (codebook == null) {
				codebook = new Codebooks.GDPR.LegalTitleCodebook();
				CodebookHelper.InstantiateCodebook(this, true, codebook, InstanceInfo.Infrastructure, InstanceInfo.Invoker);

				codebooks.Add(codebook);
			}

			if (codebook != null)
				ActivateCodebook(codebook);
		}

		/// <summary>
		/// The type is chosen at runtime and cached per type and context. Opening one type under
		/// two contexts gives two separate instances. Parameters reach CodebookHelper only when a
		/// new instance is created; a cached instance is simply reactivated.
		/// Activator.CreateInstance needs a public parameterless constructor on codebookType.
		/// </summary>
		public void ShowGivenCodebook(Type codebookType, string context, params CodebookParameter[] parameters) {
			BaseCodebook codebook = FindCodebook(codebookType, context);

			if (codebook == null) {
				codebook = Activator.CreateInstance(codebookType) as BaseCodebook;
				CodebookHelper.InstantiateCodebook(this, true, codebook, InstanceInfo.Infrastructure, InstanceInfo.Invoker, parameters);

				codebooks.Add(codebook, context);
			}

			if (codebook != null)
				ActivateCodebook(codebook, context);
		}

		/// <summary>
		/// Reloads every cached codebook and then clears the pending-refresh flag.
		/// </summary>
		public void RefreshAllCodebooks() {
			foreach (CodebookHolder holder in codebooks) {
				holder.Codebook.RefreshAllData();
			}

			_refreshRequired = false;
		}

		public void RefreshCodebook(string name) {
			RefreshCodebook(name, string.Empty);
		}

		/// <summary>
		/// A null or empty name reloads the active codebook. Any other name is matched
		/// case-insensitively against types in BaseCodebook's assembly after appending "codebook",
		/// so "countries" matches CountriesCodebook. Only the first matching type is tried. If that
		/// type has no cached instance for the given context, nothing is reloaded.
		/// </summary>
		public void RefreshCodebook(string name, string context) {
			if (string.IsNullOrEmpty(name))
				ActiveCodebook.RefreshAllData();
			else {
				Type[] types = typeof(BaseCodebook).Assembly.GetTypes();

				foreach (Type type in types) {
					if (type.Name.ToLower().EndsWith("codebook")) {
						if (type.Name.ToLower() == name.ToLower() + "codebook") {
							BaseCodebook codebook = FindCodebook(type, context);

							if (codebook != null)
								codebook.RefreshAllData();

							break;
						}
					}
				}
			}
		}

		public BaseCodebook ActiveCodebook {
			get {
				return activeCodebook;
			}
		}

		/// <summary>
		/// Passes the agends-status notification to the active codebook and then to every cached
		/// one.
		/// </summary>
		internal void AgendsStatusUpdated() {
			if (activeCodebook != null)
				activeCodebook.AgendsStatusUpdated();

			foreach (CodebookHolder holder in codebooks)
				holder.Codebook.AgendsStatusUpdated();
		}

		/// <summary>
		/// Disposes the designer components container, then runs the base UserControl disposal.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		private void InitializeComponent() {
			this.SuspendLayout();
			// 
			// ModuleControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.Name = "ModuleControl";
			this.Size = new System.Drawing.Size(149, 158);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
