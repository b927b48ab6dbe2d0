namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    using System;
    using Evrania.Services.Windows.Interfaces.Data;

    /// <summary>
    /// Selectable wrapper around a Policy. Id is copied from the policy's ItemId, and the original
    /// Policy instance is kept.
    /// </summary>
    public class PolicyModel : ObservableBase
    {
        /// <summary>
        /// Backing field for the Description property.
        /// </summary>
        private string _description;

        /// <summary>
        /// Backing field for the IsSelected property.
        /// </summary>
        private bool _isSelected;

        /// <summary>
        /// Backing field for the Id property.
        /// </summary>
        private int _id;


        /// <summary>
        /// Initializes a new instance of the <see cref="PolicyModel"/> class.
        /// </summary>
        /// <param name="policy">The policy.</param>
        /// <exception cref="System.ArgumentNullException">policy</exception>
        public PolicyModel(Policy policy)
        {
            if (policy == null)
            {
                throw new ArgumentNullException(nameof(policy));
            }

            // Description and Id are copied once at construction; later edits to them are not
            // written back to Policy.
            this.Description = policy.Description;
            this.Id = policy.ItemId;
            this.Policy = policy;
        }

        public Policy Policy { get; private set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description
        {
            get
            {
                return this._description;
            }

            set
            {
                this.SetProperty(ref this._description, value, nameof(this.Description));
            }
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public int Id
        {
            get
            {
                return this._id;
            }

            set
            {
                this.SetProperty(ref this._id, value, nameof(this.Id));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelected
        {
            get
            {
                return this._isSelected;
            }

            set
            {
                this.SetProperty(ref this._isSelected, value, nameof(this.IsSelected));
            }
        }

        public override string ToString()
        {
            return Description;
        }


    }
}
