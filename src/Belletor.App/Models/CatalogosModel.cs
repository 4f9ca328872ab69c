/*
 * Builds catalog lists from three sources: JSON files embedded in the assembly (marital status,
 * countries, banks, payment periodicity, companies), lists written in code (phone carriers,
 * genders), and an asynchronous request through a ModelBase instance (neighbourhoods). Each
 * embedded-file method repeats the same steps: build the resource name, open the manifest stream,
 * read all the text, deserialize it into a list, and fall back to an empty list when the resource
 * is absent. No state is kept between calls, so each call builds a new list.
 */
using Belletor.App.Entities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace Belletor.App.Models
{
    public class CatalogosModel
    {
        /// <summary>
        /// Obtiene el estado civil
        /// </summary>
        /// <returns>Listado de estado civiles</returns>
        public List<Catalogo> GetEstadoCivil()
        {
            string archivo = "estadocivil.json";
            var assembly = typeof(CatalogosModel).GetTypeInfo().Assembly;
            // A manifest resource name is the assembly name, the folder and the file name joined
            // by dots. For an assembly named Belletor.App this asks for
            // Belletor.App.Data.estadocivil.json, so renaming the file, moving it out of Data or
            // changing the assembly name makes the lookup miss.
            Stream stream = assembly.GetManifestResourceStream(assembly.GetName().Name + ".Data." + archivo);
            List<Catalogo> listado = new List<Catalogo>();
            // A missing resource gives a null stream rather than an exception, and the method then
            // returns the empty list created above.
            if (stream != null)
            {
                // Disposing the reader also closes the manifest stream it wraps.
                using (var reader = new System.IO.StreamReader(stream))
                {
                    listado = JsonConvert.DeserializeObject<List<Catalogo>>(reader.ReadToEnd());
                }
            }
            return listado;
        }

        /// <summary>
        /// Obtiene el listado de paises
        /// </summary>
        public List<Catalogo> GetPaises()
        {
            string archivo = "countries.json";
            var assembly = typeof(CatalogosModel).GetTypeInfo().Assembly;
            // Same naming rule as above, here resolving countries.json.
            Stream stream = assembly.GetManifestResourceStream(assembly.GetName().Name + ".Data." + archivo);
            List<Catalogo> listado = new List<Catalogo>();
            if (stream != null)
            {
                using (var reader = new System.IO.StreamReader(stream))
                {
                    listado = JsonConvert.DeserializeObject<List<Catalogo>>(reader.ReadToEnd());
                }
            }
            return listado;
        }

        /// <summary>
        /// Catalogo de empresas de telefonia para tiempo aire
        /// </summary>
        public List<CatalogoCompany> GetCompanyTiempoAire()
        {
            // Entries keep insertion order. AT&T and UNEFON share the Id IUSACELL/UNEFON, so a
            // value taken by Id cannot tell them apart; only Nombre differs.
            List<CatalogoCompany> listado = new List<CatalogoCompany>();
            listado.Add(new CatalogoCompany() { Id = "TELCEL", Nombre = "TELCEL" });
            listado.Add(new CatalogoCompany() { Id = "IUSACELL/UNEFON", Nombre = "AT&T" });
            listado.Add(new CatalogoCompany() { Id = "MOVISTAR", Nombre = "MOVISTAR" });
            listado.Add(new CatalogoCompany() { Id = "IUSACELL/UNEFON", Nombre = "UNEFON" });
            return listado;
        }

        /// <summary>
        /// Lista de generos
        /// </summary>
        public List<Genero> GetGeneros()
        {
            List<Genero> listado = new List<Genero>();
            // Ids are the single letters M and F, while Nombre holds the full word.
            listado.Add(new Genero() { Id = "M", Nombre = "Masculino" });
            listado.Add(new Genero() { Id = "F", Nombre = "Femenino" });
            return listado;
        }

        public async Task<RootObject<List<CatColonia>>> GetColonias(int idPais, string codigoPostal)
        {
            // The parameters go in under the keys idPais and codigoPostal. The postal code is
            // passed as given, with no trimming or checks, and the awaited RootObject is returned
            // unchanged.
            ModelBase<List<CatColonia>> modelBase = new ModelBase<List<CatColonia>>("Colonia");
            Dictionary<string, object> parametros = new Dictionary<string, object>();
            parametros.Add("idPais", idPais);
            parametros.Add("codigoPostal", codigoPostal);
            return await modelBase.GetAsync(parametros);
        }

        public List<Catalogo> GetBancos()
        {
            string archivo = "bancos.json";
            var assembly = typeof(CatalogosModel).GetTypeInfo().Assembly;
            // Resolves bancos.json by the same rule and returns an empty list when it is absent.
            Stream stream = assembly.GetManifestResourceStream(assembly.GetName().Name + ".Data." + archivo);
            List<Catalogo> listado = new List<Catalogo>();
            if (stream != null)
            {
                using (var reader = new System.IO.StreamReader(stream))
                {
                    listado = JsonConvert.DeserializeObject<List<Catalogo>>(reader.ReadToEnd());
                }
            }
            return listado;
        }

        public List<CatalogoPeriodicidad> GetPeriocidad()
        {
            string archivo = "periodicidad.json";
            var assembly = typeof(CatalogosModel).GetTypeInfo().Assembly;
            Stream stream = assembly.GetManifestResourceStream(assembly.GetName().Name + ".Data." + archivo);
            List<CatalogoPeriodicidad> listado = new List<CatalogoPeriodicidad>();
            if (stream != null)
            {
                using (var reader = new System.IO.StreamReader(stream))
                {
                    // The text is mapped onto CatalogoPeriodicidad rather than Catalogo, so
                    // periodicidad.json is read with that type's members.
                    listado = JsonConvert.DeserializeObject<List<CatalogoPeriodicidad>>(reader.ReadToEnd());
                }
            }
            return listado;
        }

        /// <summary>
        /// Ontiene el listado de companias
        /// </summary>
        /// <returns>Listado de companias</returns>
        public List<Catalogo> GetCompanias()
        {
            string archivo = "companias.json";
            var assembly = typeof(CatalogosModel).GetTypeInfo().Assembly;
            // Resolves companias.json by the same lookup, with the same empty-list fallback.
            Stream stream = assembly.GetManifestResourceStream(assembly.GetName().Name + ".Data." + archivo);
            List<Catalogo> listado = new List<Catalogo>();
            if (stream != null)
            {
                using (var reader = new System.IO.StreamReader(stream))
                {
                    listado = JsonConvert.DeserializeObject<List<Catalogo>>(reader.ReadToEnd());
                }
            }
            return listado;
        }
    }
}
