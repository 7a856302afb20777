// Stand-in for UNet's weaver, for the SyncVar hooks only: each assignment of a [SyncVar(hook = ...)] field, but in a
// constructor, becomes a call of a setter that stores the value and then lets the stand-in NetworkBehaviour run the
// hooks of the changed values (NetworkBehaviour.SyncVarChanged), so that a server's hook runs at its assignment.
// Usage: Weaver ASSEMBLY; an assembly that already has the setters is left as it is.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mono.Cecil;
using Mono.Cecil.Cil;

namespace Weaver
{
	public static class Program
	{
		private const string c_sSetterPrefix = "SyncVarSet_";

		public static int Main(string[] tArgs)
		{
			string sPath = tArgs[0];
			bool bSymbols = File.Exists(Path.ChangeExtension(sPath, ".pdb"));
			ModuleDefinition tModule = ModuleDefinition.ReadModule(sPath, new ReaderParameters { ReadSymbols = bSymbols, InMemory = true });
			List<TypeDefinition> tTypes = AllTypes(tModule.Types).ToList();
			if (tTypes.Any(t => t.Methods.Any(m => m.Name.StartsWith(c_sSetterPrefix))))
			{
				return 0;
			}
			TypeReference tBehaviour = tModule.GetTypeReferences().FirstOrDefault(t => t.FullName == "UnityEngine.Networking.NetworkBehaviour");
			if (tBehaviour == null)
			{
				return 0;
			}
			MethodReference tChanged = new MethodReference("SyncVarChanged", tModule.TypeSystem.Void, tBehaviour) { HasThis = true };

			Dictionary<FieldDefinition, MethodDefinition> tSetters = new Dictionary<FieldDefinition, MethodDefinition>();
			foreach (TypeDefinition tType in tTypes)
			{
				foreach (FieldDefinition tField in tType.Fields.Where(IsHookedSyncVar).ToList())
				{
					tSetters[tField] = AddSetter(tType, tField, tChanged);
				}
			}
			foreach (TypeDefinition tType in tTypes)
			{
				foreach (MethodDefinition tMethod in tType.Methods.Where(m => m.HasBody && !m.IsConstructor && !tSetters.ContainsValue(m)))
				{
					foreach (Instruction tInstruction in tMethod.Body.Instructions)
					{
						FieldDefinition tStored = tInstruction.OpCode == OpCodes.Stfld ? tInstruction.Operand as FieldDefinition : null;
						MethodDefinition tSetter;
						if (tStored != null && tSetters.TryGetValue(tStored, out tSetter))
						{
							tInstruction.OpCode = OpCodes.Call;
							tInstruction.Operand = tSetter;
						}
					}
				}
			}
			tModule.Write(sPath, new WriterParameters { WriteSymbols = bSymbols });
			Console.WriteLine("Weaver: " + tSetters.Count + " SyncVar hooks woven into " + Path.GetFileName(sPath));
			return 0;
		}

		private static IEnumerable<TypeDefinition> AllTypes(IEnumerable<TypeDefinition> tTypes)
		{
			foreach (TypeDefinition tType in tTypes)
			{
				yield return tType;
				foreach (TypeDefinition tNested in AllTypes(tType.NestedTypes))
				{
					yield return tNested;
				}
			}
		}

		private static bool IsHookedSyncVar(FieldDefinition tField)
		{
			return !tField.IsStatic && tField.CustomAttributes.Any(a => a.AttributeType.FullName == "UnityEngine.Networking.SyncVarAttribute"
				&& (a.Fields.Any(f => f.Name == "hook" && f.Argument.Value != null) || a.Properties.Any(p => p.Name == "hook" && p.Argument.Value != null)));
		}

		// void SyncVarSet_FIELD( T value ) { FIELD = value; SyncVarChanged(); }
		private static MethodDefinition AddSetter(TypeDefinition tType, FieldDefinition tField, MethodReference tChanged)
		{
			MethodDefinition tSetter = new MethodDefinition(c_sSetterPrefix + tField.Name, MethodAttributes.Private | MethodAttributes.HideBySig, tType.Module.TypeSystem.Void);
			tSetter.Parameters.Add(new ParameterDefinition("value", ParameterAttributes.None, tField.FieldType));
			ILProcessor tIL = tSetter.Body.GetILProcessor();
			tIL.Emit(OpCodes.Ldarg_0);
			tIL.Emit(OpCodes.Ldarg_1);
			tIL.Emit(OpCodes.Stfld, tField);
			tIL.Emit(OpCodes.Ldarg_0);
			tIL.Emit(OpCodes.Call, tChanged);
			tIL.Emit(OpCodes.Ret);
			tType.Methods.Add(tSetter);
			return tSetter;
		}
	}
}
