/*
 * Lists the license detail fields (start date, expiry date, domain, node count and type), which
 * take the values 0 through 4 in declaration order.
 */
using System;

namespace UserPasswordSelfServiceCommon    
{
    public enum LicenseDetails
    {
        /// <summary>
        /// License Start Date
        /// </summary>
        ValidFrom,
        /// <summary>
        /// License Expiry Date
        /// </summary>
        ValidUpto,
        /// <summary>
        /// Licene Domain
        /// </summary>
        Domain,
        /// <summary>
        /// Licence Node Count
        /// </summary>
        NumberOfLicenses,
        /// <summary>
        /// License Type
        /// </summary>
        LicenseType
    }
}
