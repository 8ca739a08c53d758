/*
 * Pairs a display name with an authentication method value from CDbObjectFactory. Both are set by
 * the constructor and can be changed later through the properties. ToString returns the name, so a
 * WinForms list or combo box holding these items shows the name as the item's text, and
 * AuthentificationMethod gives back the value of the chosen item.
 */
using System;

namespace Allador.Windows.Forms.Db
{
    class AuthentificationMethodItem
    {
        #region member variable
        Allador.Data.Common.CDbObjectFactory.eAuthentificationMethod m_authentificationMethod;
        #endregion

        #region properties
        public Allador.Data.Common.CDbObjectFactory.eAuthentificationMethod AuthentificationMethod
        {
            get { return m_authentificationMethod; }
            set { m_authentificationMethod = value; }
        }
        public String AuthentificationMethodName
        {
            get { return m_sAuthentificationMethodName; }
            set { m_sAuthentificationMethodName = value; }
        }
        
        String m_sAuthentificationMethodName = String.Empty;
        #endregion

        #region ctor
        public AuthentificationMethodItem(String sAuthentificationMethodName, Allador.Data.Common.CDbObjectFactory.eAuthentificationMethod authentificationMethod)
        {
            m_sAuthentificationMethodName = sAuthentificationMethodName;
            m_authentificationMethod = authentificationMethod;
        }
        #endregion

        #region override
        /// <summary>
        /// Returns the name exactly as stored; if null was passed to the constructor or to the
        /// setter, null is returned.
        /// </summary>
        public override string ToString()
        {
            return AuthentificationMethodName;
        }
        #endregion
    }
}
