namespace Schemas {
    using System.Xml.Serialization;
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class totalwar_target_t {
        
        private uint totalwar_target_codeField;
        
        private byte target_difficultyField;
        
        private uint win_expField;
        
        private uint defeat_expField;
        
        private uint win_reward_typeField;
        
        private uint win_reward_amountField;
        
        private uint defeat_reward_typeField;
        
        private uint defeat_reward_amountField;
        
        private uint target_level_minField;
        
        private uint target_level_maxField;
        
        private uint target_average_level_minField;
        
        private uint target_average_level_maxField;
        
        private string target_difficulty_icon_nameField;
        
        private string target_difficulty_icon_labelField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint totalwar_target_code {
            get {
                return this.totalwar_target_codeField;
            }
            set {
                this.totalwar_target_codeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte target_difficulty {
            get {
                return this.target_difficultyField;
            }
            set {
                this.target_difficultyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint win_exp {
            get {
                return this.win_expField;
            }
            set {
                this.win_expField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint defeat_exp {
            get {
                return this.defeat_expField;
            }
            set {
                this.defeat_expField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint win_reward_type {
            get {
                return this.win_reward_typeField;
            }
            set {
                this.win_reward_typeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint win_reward_amount {
            get {
                return this.win_reward_amountField;
            }
            set {
                this.win_reward_amountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint defeat_reward_type {
            get {
                return this.defeat_reward_typeField;
            }
            set {
                this.defeat_reward_typeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint defeat_reward_amount {
            get {
                return this.defeat_reward_amountField;
            }
            set {
                this.defeat_reward_amountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint target_level_min {
            get {
                return this.target_level_minField;
            }
            set {
                this.target_level_minField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint target_level_max {
            get {
                return this.target_level_maxField;
            }
            set {
                this.target_level_maxField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint target_average_level_min {
            get {
                return this.target_average_level_minField;
            }
            set {
                this.target_average_level_minField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint target_average_level_max {
            get {
                return this.target_average_level_maxField;
            }
            set {
                this.target_average_level_maxField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string target_difficulty_icon_name {
            get {
                return this.target_difficulty_icon_nameField;
            }
            set {
                this.target_difficulty_icon_nameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string target_difficulty_icon_label {
            get {
                return this.target_difficulty_icon_labelField;
            }
            set {
                this.target_difficulty_icon_labelField = value;
            }
        }
    }
}
