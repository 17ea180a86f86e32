/*
 * Builds a web host, runs queue validation on it between Build and Run, then answers every request
 * with one fixed line of text.
 */
using Microsoft.AspNetCore;
using Norrador.Core.Queue.Abstractions;
using Norrador.Core.Queue.Validator.Infrastructure;

WebHost.CreateDefaultBuilder(args)
    .ConfigureServices(services => services.AddQueueValidator<Orders>())
    .Configure(app => app.Run(context => context.Response.WriteAsync("Queues are in place\n")))
    .Build()
    .ApplyQueueValidation()
    .Run();

[QueueName("example-orders")]
internal class Orders;

[QueueName("example-payments")]
internal class Payments;
