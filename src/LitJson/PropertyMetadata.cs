/*
 * Internal struct pairing a reflected member and its Type with a flag marking fields.
 */
using System;
using System.Reflection;

namespace LitJson {

    struct PropertyMetadata {
        public MemberInfo Info;
        public bool       IsField;
        public Type       Type;
    }
}
