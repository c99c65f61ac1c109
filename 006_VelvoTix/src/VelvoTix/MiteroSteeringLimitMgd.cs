/*
 * Pairs one numeric steering limit with its ESteeringLimit kind, defaulting to zero and
 * eCurbToCurbRadius.
 */
using System;

namespace VelvoTix
{
    public class MiteroSteeringLimitMgd
    {
        #region Private Variables

        private Double m_value;
        private ESteeringLimit m_type;

        #endregion Private Variables

        #region Constructors

        /// <summary>
        /// Stores the value without the setter's check, so zero or negative values can enter here.
        /// </summary>
        public MiteroSteeringLimitMgd(Double value, ESteeringLimit type)
        {
            m_value = value;
            m_type = type;
        }

        public MiteroSteeringLimitMgd()
        {
            m_value = 0;
            m_type = ESteeringLimit.eCurbToCurbRadius;
        }

        #endregion Constructors

        #region Properties

        public Double Value
        {
            set
            {
                // Rejects zero and negatives silently, keeping the old value: setting -5 after 12
                // leaves 12; NaN passes, since NaN <= 0 is false.
                if (!(value <= 0))
                {
                    m_value = value;
                }
            }
            get
            {
                return m_value;
            }
        }

        public ESteeringLimit Type
        {
            set
            {
                m_type = value;
            }
            get
            {
                return m_type;
            }
        }

        #endregion Properties
    };
}
