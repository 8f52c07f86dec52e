/*
 * Serializable config reply holding name and value string pairs in config_list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Tellazo.Communication.Server {
   	[Serializable]
    public class ConfigDetails{
        public string config_name;
        public string config_value;
    }

    [Serializable]
    public class GetConfigResponse:AbstractServerResponse {
        public List<ConfigDetails> config_list;
    }
}
