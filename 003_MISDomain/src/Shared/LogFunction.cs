/*
 * Lists the categories of logged operation, from CRUD actions to login, jobs and collections.
 */
namespace MIS.Domain.Shared;

public enum LogFunction { Create, Read, Update, Delete, Security, Other, CreateEntity, Save, CosolidateTCC, JOBS, Login, Collection, CreateException }
